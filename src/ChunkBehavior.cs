/*
 * ChangeSprite builds the name "Chunk_" plus the number, loads every sprite of the Sprites/Chunk
 * sheet and assigns the one with that name to the renderer. GetSprite returns null when no sprite
 * has that name.
 */
using UnityEngine;

public class ChunkBehavior : MonoBehaviour {
	
	SpriteRenderer sr;
	public Sprite[] spriteArray;
	
	public Sprite GetSprite(string fileName, string spriteName) {
		Sprite[] sprites = Resources.LoadAll<Sprite> (fileName);
		return System.Array.Find<Sprite> (sprites, delegate(Sprite sprite) {
			return sprite.name.Equals (spriteName);
		});
	}
	
	public void ChangeSprite(int spriteNum){
		string spriteName = "Chunk_" + spriteNum;
		Sprite newSprite = GetSprite("Sprites/Chunk",spriteName);
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		sr.sprite = newSprite;
	}
}
