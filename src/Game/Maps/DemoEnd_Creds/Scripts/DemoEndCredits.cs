using UnityEngine;

public class DemoEndCredits : SceneControl
{
    /// <summary>
    /// Start and Update are overridden without calling base, so SceneControl's own Start and Update
    /// never run in this scene.
    /// </summary>
    protected override void Start()
    {
        // Demo end cretits...
    }

    protected override void Update()
    {
        // DO nothing...
    }
}
