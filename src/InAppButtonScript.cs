using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop button for one in-app product: the button, its price label and its "buy" label.
/// </summary>
public class InAppButtonScript : MonoBehaviour
{
    public Button button;
    public Text price;
    public Text buyText;
}
