/*
 * Skins a news entry from the common atlas and hides its content when it is not rendered. Start
 * loads the atlas once and assigns five child images by sprite name. Update then, every frame,
 * activates the Item child and this Image only while the MeshRenderer is visible to a camera.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Atlas;
using Core.Extension;
using System.Collections.Generic;

public class UINewsAtlas : MonoBehaviour {
	private GameObject item;
	private MeshRenderer mRender;
	private Image image;

	private List<Sprite> myPageAtlas;

	void Start () {
		this.mRender = this.gameObject.GetComponent<MeshRenderer>();
		this.image = this.GetComponent<Image>();
		this.item = this.gameObject.transform.FindChild("Item").gameObject;
		
		myPageAtlas = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_common));
			
		// List.Find returns null for a missing name, leaving that image without a sprite.
		this.transform.FindChild ("Item/DateItem/DateElement/Message").GetComponent<Image> ().sprite
			= myPageAtlas.Find(a => a.name == AtlasTable._Common.GetAtlasTableName_common(AtlasTable._Common.ecommon.news_img_tag));
		this.transform.FindChild ("Item/DateItem/DateElement/Rline").GetComponent<Image> ().sprite
			= myPageAtlas.Find(a => a.name == AtlasTable._Common.GetAtlasTableName_common(AtlasTable._Common.ecommon.common_img_hr02));
		this.transform.FindChild ("Item/DateItem/DateElement/Lline").GetComponent<Image> ().sprite
			= myPageAtlas.Find(a => a.name == AtlasTable._Common.GetAtlasTableName_common(AtlasTable._Common.ecommon.common_img_hr02));
		this.transform.FindChild ("Item/Arrow").GetComponent<Image> ().sprite
			= myPageAtlas.Find(a => a.name == AtlasTable._Common.GetAtlasTableName_common(AtlasTable._Common.ecommon.news_btn_arrow));
		this.transform.FindChild ("Item/Black").GetComponent<Image> ().sprite
			= myPageAtlas.Find(a => a.name == AtlasTable._Common.GetAtlasTableName_common(AtlasTable._Common.ecommon.common_img_helptext));
	}
	void Update () {
		// Checked every frame so the content follows each change in the renderer's visibility.
		if (this.mRender.renderer.isVisible) {
			this.item.SetActive(true);
			this.image.enabled = true;
		
		} else {
			this.item.SetActive(false);
			this.image.enabled = false;
		}
	}
}
