/*
 * Empty classes whose type alone tells the messages apart, since they carry no data.
 */
namespace Control.View.Dialogs {
	
#region <messages>
    #region < CalibrationDialog Messages >

    public class ShowCropMessage
    {

    }
    public class HideCropMessage
    {

    }

    #endregion

    #region < Camera Dialog Messages >

    public class HideCameraDialogMessage
    {

    }

    public class RedrawMeasuringLineMessage
    {

    }

    public class ActivateCameraDialogMessage
    {

    }

    #endregion

#endregion
}
