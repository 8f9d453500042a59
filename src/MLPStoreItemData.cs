/*
 * Serializable description of one store item that round-trips through SimpleJSON and sorts by item
 * type and then ID. FromJson fills a new object key by key, and ToJson writes the same keys, with
 * numbers stored as strings that FromJson reads back as integers. Clone copies the fields into a
 * new object. The pack, starter-pack and coins-pack checks derive the item's kind from Type and
 * from tags contained in CustomData.
 */
using System;
using System.Collections.Generic;

using SimpleJSON;

using UnityEngine;

/// <summary>
/// MLP store item data.
/// This class represents the data of a single item in the store.
/// </summary>
[System.Serializable]
public class MLPStoreItemData : System.IComparable
{
    #region Constants

    /// <summary>
    /// JSON keys shared by FromJson and ToJson; renaming one breaks reading data written with the
    /// other.
    /// </summary>
    protected const string NODE_ID              = "id";
    protected const string NODE_NAME            = "name";
    protected const string NODE_DESCRIPTION     = "description";
    protected const string NODE_PRICE           = "price";
    protected const string NODE_PRICESTRING     = "priceString";
    protected const string NODE_AMOUNT          = "amount";
    protected const string NODE_TYPE            = "type";
    protected const string NODE_CUSTOM_DATA     = "custom_data";
    protected const string NODE_PACK_ITEMS      = "pack_items";

    #endregion

    #region Fields

    [SerializeField]
    public string Id;
    [SerializeField]
    public string Name;
    [SerializeField]
    public string Description;
    [SerializeField]
    public string Price;
    [SerializeField]
    public string PriceString;
    [SerializeField]
    public int Amount;
    [SerializeField]
    public MLPStoreItemType Type;
    [SerializeField]
    public string CustomData;
    [SerializeField]
    public bool IsRewardable = false;
    [SerializeField]
    public List<string> PackItems;
    [SerializeField]
    public Sprite ItemImage;
    [SerializeField]
    public bool isShowedInShop;
    [SerializeField]
    public string ItemImageContainerName;
    [SerializeField]
    public bool isFree = false;

    #endregion

    #region Methods

    /// <summary>
    /// Clone the specified object.
    /// </summary>
    public virtual MLPStoreItemData Clone()
	{
		// A shallow copy: PackItems and ItemImage keep the same references, so changing the list
		// through the clone also changes it on the source.
		var instance = new MLPStoreItemData {

			Id = this.Id,
			Name = this.Name,
			Description = this.Description,
			Price = this.Price,
            PriceString = this.PriceString,
			Amount = this.Amount,
			Type = this.Type,
			CustomData = this.CustomData,
			IsRewardable = this.IsRewardable,
            PackItems = this.PackItems,
            ItemImage = this.ItemImage,
            ItemImageContainerName = this.ItemImageContainerName,
            isFree = this.isFree
		};

		return instance;
	}

    /// <summary>
    /// Compares to.
    /// </summary>
    public int CompareTo(object otherObj)
    {
        // Null or non-item arguments compare as equal (0). Otherwise Type decides by the enum's
        // underlying values, and only a tie falls through to Id. A null Id sorts before a non-null
        // one, and two null Ids are equal.
        int result = 0;

        if(otherObj != null && otherObj is MLPStoreItemData)
        {
            MLPStoreItemData otherSkuData = (MLPStoreItemData)otherObj;
            result = this.Type.CompareTo(otherSkuData.Type);
            if(result == 0)
            {
                if(Id != null && otherSkuData != null)
                {
                    // string.CompareTo is culture-sensitive and returns a positive value when
                    // otherSkuData.Id is null.
                    result = Id.CompareTo(otherSkuData.Id);
                }
                else if(Id != null)
                {
                    result = 1;
                }
                else if(otherSkuData.Id != null)
                {
                    result = -1;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// For debug needs
    /// </summary>
    /// <returns>The string.</returns>
    public override string ToString ()
    {
        string result = string.Format("[MLPStoreItemData]\n[{0},\n{1},\n{2},\n{3},\n{4},\n{5},\n{6},\n{7},\n{8},\n{9}\n]", Id, Name, Description, Price, PriceString, Amount.ToString(), Type.ToString(), IsRewardable, CustomData, PackItems);
        return result;
    }

    /// <summary>
    /// Determines whether this instance is pack.
    /// </summary>
    public virtual bool IsPack()
    {
        return (Type == MLPStoreItemType.Pack || Type == MLPStoreItemType.ContinuePack);
    }

    /// <summary>
    /// From the json.
    /// </summary>
    public static MLPStoreItemData FromJson(JSONNode jsonData)
    {
        MLPStoreItemData storeItemData = null;

        if(jsonData != null)
        {
            storeItemData = new MLPStoreItemData();

            JSONNode idNode = jsonData[NODE_ID];
            // A key whose node is null leaves its field at the default: null for strings, 0 for
            // Amount, the enum's zero value for Type.
            if(idNode != null)
            {
                storeItemData.Id = (string)idNode;
            }

            JSONNode nameNode = jsonData[NODE_NAME];
            if(nameNode != null)
            {
                storeItemData.Name = (string)nameNode;
            }

            JSONNode descriptionNode = jsonData[NODE_DESCRIPTION];
            if(descriptionNode != null)
            {
                storeItemData.Description = (string)descriptionNode;
            }

            JSONNode priceNode = jsonData[NODE_PRICE];
            if(priceNode != null)
            {
                storeItemData.Price = (string)priceNode;
            }

            JSONNode priceStringNode = jsonData[NODE_PRICESTRING];
            if(priceStringNode != null)
            {
                storeItemData.PriceString = (string)priceStringNode;
            }

            JSONNode amountNode = jsonData[NODE_AMOUNT];
            if(amountNode != null)
            {
                storeItemData.Amount = amountNode.AsInt;
            }

            JSONNode typeNode = jsonData[NODE_TYPE];
            if(typeNode != null)
            {
                // Any integer is cast without a range check, so a number outside the enum is kept
                // as that raw value.
                storeItemData.Type = (MLPStoreItemType)typeNode.AsInt;
            }

            JSONNode customDataNode = jsonData[NODE_CUSTOM_DATA];
            if(customDataNode != null)
            {
                storeItemData.CustomData = (string)customDataNode;
            }

            JSONNode packItemsNode = jsonData[NODE_PACK_ITEMS];
            if(packItemsNode != null)
            {
                JSONArray jsonItemsArray = packItemsNode.AsArray;
                // PackItems is created only for a non-empty array; an empty or missing array
                // leaves it null.
                if(jsonItemsArray != null && jsonItemsArray.Count > 0)
                {
                    storeItemData.PackItems = new List<string>();
                    int i = 0;
                    int iCount = jsonItemsArray.Count;
                    for(; i < iCount; ++i)
                    {
                        storeItemData.PackItems.Add((string)jsonItemsArray[i]);
                    }
                }
            }
          
        }

        return storeItemData;
    }

    /// <summary>
    /// To the json.
    /// </summary>
    public virtual string ToJson()
    {
        string jsonData = null;

        JSONClass jsonNode = new JSONClass();

        // Only these keys and pack_items are written. IsRewardable, the image fields,
        // isShowedInShop and isFree are not part of the JSON.
        jsonNode[NODE_ID]           =   Id;
        jsonNode[NODE_NAME]         =   Name;
        jsonNode[NODE_DESCRIPTION]  =   Description;
        jsonNode[NODE_PRICE]        =   Price;
        jsonNode[NODE_PRICESTRING]  =   PriceString;
        // Numbers are written as strings, so Amount 5 becomes "5", and FromJson's AsInt parses it
        // back to 5.
        jsonNode[NODE_AMOUNT]       =   Amount.ToString();
        jsonNode[NODE_TYPE]         =   ((int)Type).ToString();
        jsonNode[NODE_CUSTOM_DATA]  =   CustomData;

        // pack_items is written only for a non-empty list, so a null or empty list reads back as
        // null.
        if(PackItems != null && PackItems.Count > 0)
        {
            for(int i = 0, iCount = PackItems.Count; i < iCount; ++i)
            {
                string packItem = PackItems[i];
                // Added as a plain string, as FromJson reads each entry back.
                JSONNode jsonItem = packItem;
                jsonNode[NODE_PACK_ITEMS].Add(jsonItem);
            }
        }
        
        jsonData = jsonNode.ToString();

        return jsonData;
    }

    /// <summary>
    /// Is IAP item?
    /// </summary>
    public virtual bool IsInAppItem()
    {
        // Plain items are never in-app items; the method is virtual so a subtype can return true.
        return false;
    }

    /// <summary>
    /// Is Starter Pack ?
    /// </summary>
    public virtual bool IsStarterPack()
    {
		// ContinuePack items never qualify here, even though IsPack counts them. CustomData only
		// has to contain the tag, not equal it.
		return (Type == MLPStoreItemType.Pack && CustomData != null && CustomData.Contains("starter_pack"));
    }

    /// <summary>
    /// Determines if Item is coins pack
    /// </summary>
    public virtual bool IsCoinsPack()
    {
		return (Type == MLPStoreItemType.Pack && CustomData != null && CustomData.Contains("coins_pack"));
    }

    /// <summary>
    /// Gets the path to item image container.
    /// </summary>
    public virtual string GetItemImageContainerPath()
    {
        if(!string.IsNullOrEmpty(ItemImageContainerName))
        {
            // For example, an ItemImageContainerName of "Gems" gives "Store/BuyItemPopUp/Gems"; a
            // null or empty name gives the empty string.
            return "Store/BuyItemPopUp/" + ItemImageContainerName;
        }

        return string.Empty;
    }

    #endregion
}
