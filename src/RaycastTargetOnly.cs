/*
 * A Graphic that builds an empty mesh, so it draws nothing yet can still serve as a UI raycast
 * target.
 */
using UnityEngine.UI;

public class RaycastTargetOnly : Graphic {
    public override void SetMaterialDirty() { }

    public override void SetVerticesDirty() { }

    protected override void OnPopulateMesh(VertexHelper vh) {
        vh.Clear();
        return;
    }
}
