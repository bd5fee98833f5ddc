/*
 * Forces an immediate layout rebuild of this object's RectTransform once at Start, rather than
 * waiting for the layout system's next pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiLayoutController : MonoBehaviour
{
    private RectTransform target;

    private void Awake()
    {
        target = GetComponent<RectTransform>();
    }

    void Start()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(target);
    }
}
