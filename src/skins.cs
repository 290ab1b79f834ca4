/*
 * Applies the style chosen in the Style preference when a scene loads. Each Sprite_ entry sets one
 * object's sprite, and each Sprite_2 entry sets the same sprite on several objects. Every listed
 * Text takes the colour at the same index. ESwapType picks whether the sprite goes to a UI Image
 * or a SpriteRenderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class skins : MonoBehaviour {
    public enum ESwapType
    {
        IMAGE,
        SPRITE
    }
    [System.Serializable]
    public class Sprite_
    {
        public Sprite[] sprite;
        public GameObject obj;
        public ESwapType render;

        /// <summary>
        /// An unassigned obj is skipped; n indexes sprite directly.
        /// </summary>
        public void SetSprite(int n)
        {
            if (obj)
            {
                if (render == ESwapType.IMAGE)
                {
                    obj.GetComponent<Image>().sprite = sprite[n];
                }
                else
                {
                    obj.GetComponent<SpriteRenderer>().sprite = sprite[n];
                }
            }
        }

    }
    [System.Serializable]
    public class Sprite_2
    {
        public Sprite[] sprite;
        public GameObject[] obj;
        public ESwapType render;

        /// <summary>
        /// Every object in obj must carry the component that render names.
        /// </summary>
        public void SetSprite(int n)
        {
            if (render == ESwapType.IMAGE)
            {

                for (int i = 0; i < obj.Length; i++)
                {
                    obj[i].GetComponent<Image>().sprite = sprite[n];
                }
            }
            else
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    obj[i].GetComponent<SpriteRenderer>().sprite = sprite[n];
                }
            }
        }
    }

    /// <summary>
    /// Style index last applied, read again on each scene load.
    /// </summary>
    public int N;
    public Sprite_[] BGObjects;
    public Sprite_2[] MultiObject;
    public Text[] mastext;
    public Color32[] colormas;

    /// <summary>
    /// Without a saved Style, index 2 is used.
    /// </summary>
    void OnLevelWasLoaded() {
        // Style index used directly into every sprite array and colormas, so each needs at least
        // N+1 entries.
        N = PlayerPrefs.GetInt("Style", 2);
        for (int i = 0; i < BGObjects.Length; i++) BGObjects[i].SetSprite(N);
        for (int i = 0; i < MultiObject.Length; i++) MultiObject[i].SetSprite(N);
		for (int i = 0; i < mastext.Length; i++)  mastext[i].color=colormas[N];
    }

    void Update () {

    }
}
