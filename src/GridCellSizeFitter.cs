/*
 * Sets the GridLayoutGroup's cell width, height or both to the parent RectTransform's size plus
 * margins. This happens on enable, in edit mode as well, or whenever ResizeCellSize is called.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
[ExecuteInEditMode]
public class GridCellSizeFitter : MonoBehaviour {

    public bool resizeX;
    public bool resizeY;

    public Vector2 margins;

    GridLayoutGroup grid;

    RectTransform parentRect;

    Vector2 tempSize;

    void Awake()
    {
        grid = GetComponent<GridLayoutGroup>();
        parentRect = transform.parent.GetComponent<RectTransform>();
    }

    void OnEnable()
    {
        ResizeCellSize();
    }

    public void ResizeCellSize()
    {
        tempSize = grid.cellSize;

        if(resizeX)
        {
            // Margins are added: a parent width of 400 with a margin of -20 gives 380.
            tempSize.x = parentRect.rect.size.x + margins.x;
        }
        if(resizeY)
        {
            tempSize.y = parentRect.rect.size.y + margins.y;
        }

        grid.cellSize = tempSize;
    }
}
