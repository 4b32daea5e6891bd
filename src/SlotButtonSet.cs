using UnityEngine;

[System.Serializable]
public struct SlotButtonSet
{
  /// <summary>
  /// Unity serialises these fields by name, so renaming one drops values set in the editor.
  /// </summary>
  public Rarity rarity;
  public Sprite iconSprite;
  public Sprite iconSpriteChina;   // china-specific icons if they are differnet from standard.
  public Sprite buttonUpSprite;
  public Sprite buttonDownSprite;
  public Sprite disabledSprite;
}
