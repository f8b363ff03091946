/*
 * Switches the attached UI Image to the ActiveStar sprite when SetActive is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishStar : MonoBehaviour {

    [SerializeField]
    private Sprite InactiveStar = null;

    [SerializeField]
    private Sprite ActiveStar = null;

    public void SetActive() {
        GetComponent<Image>().sprite = ActiveStar;
    }
} 
