// Stand-in for the HTML text engine's Unity logger: writes the engine's messages to the Unity console.
using UnityEngine;

namespace HTMLEngine.Unity3D
{
    public class Unity3DLogger : HtLogger
    {
        public override void Log(HtLogLevel level, string message)
        {
            if (level >= HtLogLevel.Warning) Debug.LogWarning("[HTMLEngine] " + message);
            else Debug.Log("[HTMLEngine] " + message);
        }
    }
}
