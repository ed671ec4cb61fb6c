/// <summary>
/// Wraps eleven MelveLio types in empty global-namespace subclasses, so each is reachable without
/// the namespace prefix; every wrapper declares nothing of its own, so changes to a base class
/// carry straight through to its wrapper.
/// </summary>
public class WrapperCCCGuiScrollArea : MelveLio.CCCGuiScrollArea{}
public class WrapperCGuiElementFade : MelveLio.CGuiElementFade{}
public class WrapperCGuiElementHiderIOS : MelveLio.CGuiElementHiderIOS{}
public class WrapperCGuiImageSelector : MelveLio.CGuiImageSelector{}
public class WrapperCGuiVideoPlayer : MelveLio.CGuiVideoPlayer{}
public class WrapperCImageSwitcher : MelveLio.CImageSwitcher{}
public class WrapperCOrientationArrow : MelveLio.COrientationArrow{}
public class WrapperCSuMLoadingDialog : MelveLio.CSuMLoadingDialog{}
public class WrapperCSuMOkDialog : MelveLio.CSuMOkDialog{}
public class WrapperCSuMTaskDisplay : MelveLio.CSuMTaskDisplay{}
public class WrapperCSuMYesNoDialog : MelveLio.CSuMYesNoDialog{}
