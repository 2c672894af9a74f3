// Stand-in for the host program's object model: the enumerations the add-in uses.
namespace Elnerex.MindManager.Interop
{
    public enum MmDirectory { mmDirectoryApplication, mmDirectoryUser, mmDirectoryInstalled, mmDirectoryBusinessTypeImages }

    public enum MmRange { mmRangeAllTopics, mmRangeClientTopics, mmRangeAllRelationships }

    public enum MmDocumentObjectType { mmDocumentObjectTopic = 1, mmDocObjTypeTopic = 1, mmDocumentObjectRelationship = 2 }

    public enum MmEventTime { mmEventTimeBefore, mmEventTimeAfter }

    public enum MmEventFlag { mmEventFlagDocumentOpen, mmEventFlagDocumentOpenExternal, mmEventFlagDocumentClose, mmEventFlagDocumentSave, mmEventFlagObjectAdded, mmEventFlagObjectModified }

    public enum MmCustomPropertyFormatType { mmCustomPropertyFormatPlainText, mmCustomPropertyFormatInteger, mmCustomPropertyFormatDecimal, mmCustomPropertyFormatYesNo, mmCustomPropertyFormatDuration, mmCustomPropertyFormatDate, mmCustomPropertyFormatUserDefined }

    public enum MmUiMaskFlag { mmNewBtUiMaskTtActualSize = 1, mmNewBtUiMaskSubTasks = 2 }

    public enum MmBarPlacement { mmBarPlacementLeft, mmBarPlacementRight, mmBarPlacementTop, mmBarPlacementBottom }

    public enum MmFileDialogType { mmFileDialogOpen, mmFileDialogSave }

    public enum MmSystemColor { mmSystemColorForm, mmColor3DFace, mmColor3DShadow, mmSystemColorDialogBackground, mmSystemColorDialogDivider, mmTaskPaneBackgroundColor, mmClusterDividerLine }
}
