using System;

/// <summary>
/// The layout of a board, kept by the endless mode.
/// </summary>
[Serializable]
public class BoardData
{
}
