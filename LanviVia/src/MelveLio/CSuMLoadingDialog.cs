/*
 * Shows a localized message by setting a loca id on the DlgText object's text component.
 */
using UnityEngine;

namespace MelveLio
{
	[dralaviaCreateWrapper]
	public class CSuMLoadingDialog : CSuMDialogBase {
	  public void SetText(int aLocaId) {
		CGuiTextComponent tf = CUnityUtils.FindGameObject(this.gameObject, "DlgText").GetComponent<CGuiTextComponent>();
		tf.LocaId = aLocaId;
	  }
	}
}
