/*
 * UI graphic that draws a level's letters from the atlas: Create stores the LevelInfo and marks
 * the vertices dirty, and the next rebuild delegates quad building to the LevelThumbnailCreater
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThumbnailGraphic : MaskableGraphic{

    LevelInfo levelInfo;

    public void Create(LevelInfo levelInfo) {
        this.levelInfo = levelInfo;
        SetVerticesDirty();
    }


    public override Texture mainTexture {
        get {
            Texture tex = LevelThumbnailCreater.instance.camTexture;
            // Draws with the plain white texture until the atlas exists.
            if (tex == null) return s_WhiteTexture;
            else return tex;
        }
    }

    protected override void OnPopulateMesh(VertexHelper vh) {
        LevelThumbnailCreater.instance.PopulateGraphicMesh(vh, levelInfo);
    }
}
