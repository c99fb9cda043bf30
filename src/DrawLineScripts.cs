/*
 * Lets the player draw strokes with the left mouse button, each becoming a LineRenderer with an
 * EdgeCollider2D. Awake pre-creates preFabLineCount inactive copies of the lineRenderer prefab as
 * children. Each press takes the first inactive copy or instantiates another, each held frame
 * appends the mouse's world point to both the line and linePos, and release copies linePos into
 * the collider and clears it. Finished strokes stay active, so every new stroke uses another
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawLineScripts : MonoBehaviour
{
    [Tooltip("The number of instantiate LineObject")]
    public int preFabLineCount = 6;

    [Tooltip("The GameObject of LineObject")]
    public GameObject lineRenderer;

    /// <summary>
    /// lineList is never created here; Awake relies on Unity's serializer having already
    /// constructed the public list.
    /// </summary>
    [HideInInspector]
    public List<GameObject> lineList;

    /// <summary>
    /// Points of the current stroke only, as world x and y; cleared on release.
    /// </summary>
    [HideInInspector]
    public List<Vector2> linePos;

    /// <summary>
    /// Index of the LineRenderer point last written in the current stroke; reset to 0 on release.
    /// </summary>
    private int idx;
    private GameObject gameObj;

    void Awake()
    {
        for (int i = 0; i < preFabLineCount; i++)
        {
            // The prefab must carry both a LineRenderer and an EdgeCollider2D, since Update
            // fetches both from each copy.
            GameObject gameObj = Instantiate(lineRenderer, new Vector3(0,0,0), Quaternion.identity);
            gameObj.SetActive(false);
            gameObj.transform.SetParent(gameObject.transform);
            lineList.Add(gameObj);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            gameObj = GetLineRenderer();
            Vector3 vec=Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z));
            // The press frame writes point 0 without setting positionCount, so the first point
            // relies on the prefab already having at least one position.
            gameObj.GetComponent<LineRenderer>().SetPosition(idx, new Vector3(vec.x,vec.y,0));
            gameObj.GetComponent<LineRenderer>().startWidth = 0.4f;
            linePos.Add(new Vector2(vec.x, vec.y));
        }else if (Input.GetMouseButton(0))
        {
            // Every held frame adds one point, even if the mouse has not moved, so a stroke's
            // point count grows with its frame count.
            idx++; 
            Vector3 vec = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z));
            gameObj.GetComponent<LineRenderer>().positionCount = (idx + 1);
            gameObj.GetComponent<LineRenderer>().SetPosition(idx,new Vector3(vec.x,vec.y,0));
            linePos.Add(new Vector2(vec.x, vec.y));
        }else if (Input.GetMouseButtonUp(0))
        {
            Vector3 vec=Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z));
            // EdgeCollider2D points are local to the line object; they line up with the drawn
            // world points because GetLineRenderer places the object at the world origin, provided
            // its parent adds no rotation or scale.
            gameObj.GetComponent<EdgeCollider2D>().points = linePos.ToArray();
            linePos.Clear();
            idx = 0;
        }


    }

    private GameObject GetLineRenderer()
    {
        for (int i=0;i<lineList.Count;i++)
        {
            // The first inactive pooled object is reused; when every object is in use, a new one
            // is instantiated, added to the pool and kept.
            if (lineList[i].activeInHierarchy == false)
            {
                lineList[i].SetActive(true);
                lineList[i].transform.position = new Vector3(0,0,0);
                return lineList[i];
            }
        }
        GameObject gameObj = Instantiate(lineRenderer, new Vector3(0, 0, 0), Quaternion.identity);
        gameObj.transform.SetParent(gameObject.transform);
        lineList.Add(gameObj);
        return gameObj;
    }
}
