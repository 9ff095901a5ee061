/*
 * Base behaviour holding m_timer, which the item drop motion uses as elapsed time.
 */
using UnityEngine;
using Pnix.GameUtil;

public class GObject : MonoBehaviour
{
    protected float m_timer = 0.0f;

    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
    }

}
