/*
 * SetStars shows starsAndCup[value] on this object's Image, fetching the Image on the first call.
 */
using UnityEngine;

public class FinishStarCup : MonoBehaviour {

    private UnityEngine.UI.Image image;
    
    public Sprite[] starsAndCup;

    bool inited;

	void Init()
    {
        if (!inited)
        {
            image = GetComponent<UnityEngine.UI.Image>();
            inited = true;
        }  
    }

    public void SetStars(int value)
    {
        Init();

        // Valid values run from 0 to Length - 1: with four sprites, 3 works and 4 throws.
        if(value >= 0 && value < starsAndCup.Length)
            image.sprite = starsAndCup[value];
        else
            throw new System.Exception("Wrong number of stars: " + value + ". Max value is " + (starsAndCup.Length - 1));
    }
}
