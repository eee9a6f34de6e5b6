using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stack of open canvases. Only the last one added receives raycasts.
/// </summary>
public class CanvasLifeCycle : MonoBehaviour
{
    static CanvasLifeCycle instance;

    List<CanvasLifeListener> m_CanvasList;

    public static CanvasLifeCycle getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;

        Init();

        Debug.Log("Init Canvas Life Cycler");
    }

    void Init()
    {
        m_CanvasList = new List<CanvasLifeListener>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AddCanvas(CanvasLifeListener _canvas)
    {
        //Set Block Touch
        if (m_CanvasList.Count > 0)
        {
            //최 하단 Canvas Touch Block
            m_CanvasList[m_CanvasList.Count - 1].BlockTouch(false);
        }
        
        m_CanvasList.Add(_canvas);
    }

    public void RemoveCanvas(CanvasLifeListener _canvas)
    {
        // Removing a canvas from the middle of the stack still re-enables the top one, which stays
        // unchanged.
        m_CanvasList.Remove(_canvas);
        if (m_CanvasList.Count > 0)
        {
            //최 하단 Canvas Touch Block
            m_CanvasList[m_CanvasList.Count - 1].BlockTouch(true);
        }
    }

    public int GetCanvasCount()
    {
        return m_CanvasList.Count;
    }

    /// <summary>
    /// This throws when no canvas is registered, so check GetCanvasCount first.
    /// </summary>
    public CanvasLifeListener GetLastCanvas()
    {
        return m_CanvasList[m_CanvasList.Count - 1];
    }
}
