/*
 * Once at start and then every fixed update, looks up the UIPanel on the same object and sets each
 * of its draw calls' depthStart to queue; without a panel it does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIRenderQueueModifier : MonoBehaviour {

    public UIPanel m_target;

    private Renderer[] _renderers;
    private int _lastQueue;

    public int queue = 2;

    // Use this for initialization
    void Start() {
        DoUpdate();
    }

    public void DoUpdate() {
        m_target = gameObject.GetComponent<UIPanel>();
        if (m_target == null) {
            return;
        }
        List<UIDrawCall> drawCalls = m_target.drawCalls;
        foreach (UIDrawCall dc in drawCalls) {
            dc.depthStart = queue;
        }
    }

    void FixedUpdate() {
        DoUpdate();
    }
}
