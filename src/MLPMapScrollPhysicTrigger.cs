/*
 * Scroll pickup that, on any 2D trigger entry, raises the achievement event, logs an analytics
 * interaction, hides the scroll sprite and plays a burn effect. It destroys both the scroll and
 * the effect two seconds later.
 */
using UnityEngine;

public class MLPMapScrollPhysicTrigger : MLPAchievementTrigger {

    #region InspectorMethods

    public GameObject particlesBurn;
    public SpriteRenderer scrollSprite;

    #endregion

    #region Unity Callbacks

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);

        MLPAnalyticsManager.FlowTracker.ActionableInteraction(gameObject.name, string.Empty);

        if(scrollSprite != null)
        {
            scrollSprite.enabled = false;
        }

        if(particlesBurn != null)
        {
            particlesBurn.SetActive(true);
            // Halves the scale on each entry, so a second entry before destruction leaves a
            // quarter of the original.
            particlesBurn.transform.localScale = new Vector3(particlesBurn.transform.localScale.x / 2, particlesBurn.transform.localScale.y / 2, particlesBurn.transform.localScale.z / 2);
            // Detached so the effect stays in place on its own instead of following the scroll.
            particlesBurn.transform.parent = null;
        }

        Invoke("DestroyScroll", 2.0f);

    }

    #endregion

    #region Methods

    protected void DestroyScroll()
    {
        Destroy(particlesBurn);
        Destroy(this.gameObject);
    }

    #endregion
}
