/// <summary>
/// Gives four LanviVia types empty global-namespace subclasses that inherit everything and add
/// nothing.
/// </summary>
public class WrapperCGuiFailCount : LanviVia.CGuiFailCount{}
public class WrapperCGuiLampDisplay : LanviVia.CGuiLampDisplay{}
public class WrapperCGuiProgessBar : LanviVia.CGuiProgessBar{}
public class WrapperCLogicLoading : LanviVia.CLogicLoading{}
