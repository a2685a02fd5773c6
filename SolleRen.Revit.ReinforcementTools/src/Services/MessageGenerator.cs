using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.UI;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.Services;

/// <summary>
/// The warnings of the reinforcement tools, and the warning state of the running command.
/// The factories that return a TaskDialog leave showing it to the caller; the Show methods show
/// their dialog themselves.
/// </summary>
public static class MessageGenerator
{
    /// <summary>
    /// Warnings raised while the bars of one host are made; not zero rolls that host back.
    /// </summary>
    public static int WarningCount { get; set; }

    /// <summary>
    /// Shape offsets that could not be solved; the dialog is shown for the first one only.
    /// </summary>
    public static int OffsetWaringCount { get; set; }

    /// <summary>
    /// Set when the user ticked the verification box of a warning: the same kind of warning is
    /// then not shown again.
    /// </summary>
    public static bool AcceptAllWarnings { get; set; }

    /// <summary>
    /// Name of the configuration last opened in a configuration window.
    /// </summary>
    public static string PreviewConigurationName { get; set; }

    private static TaskDialog CreateDialog(string mainInstruction, TaskDialogCommonButtons buttons, bool withVerification)
    {
        var taskDialog = new TaskDialog(Localization.GetString("labelWarning", "Warning"))
        {
            MainIcon = TaskDialogIcon.TaskDialogIconWarning,
            MainInstruction = mainInstruction,
            CommonButtons = buttons
        };
        if (withVerification)
        {
            taskDialog.VerificationText = Localization.GetString("labelDoNotShowAgain", "Do not show this message again");
        }
        return taskDialog;
    }

    public static TaskDialog EmptyConfigWarning(string elementName, string linkName)
    {
        var text = string.Format(Localization.GetString("messageEmptyConfig",
            "No reinforcement configuration is linked to the type of this {0}. Link a configuration to the type with {1}."), elementName, linkName);
        return CreateDialog(text, TaskDialogCommonButtons.Ok, true);
    }

    /// <summary>
    /// Yes creates the bars anyway, No skips the element, Cancel stops the selection.
    /// </summary>
    public static TaskDialog ElementSectionWarning(string elementName)
    {
        var text = string.Format(Localization.GetString("messageElementSection",
            "The section of this {0} does not match the section of its configuration. Create the reinforcement anyway?"), elementName);
        var taskDialog = CreateDialog(text, TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No | TaskDialogCommonButtons.Cancel, true);
        taskDialog.DefaultButton = TaskDialogResult.No;
        return taskDialog;
    }

    /// <summary>
    /// Yes creates the bars anyway, No skips the element, Cancel stops the selection.
    /// </summary>
    public static TaskDialog DiamondShapeSectionWarning(string elementName)
    {
        var text = string.Format(Localization.GetString("messageDiamondShapeSection",
            "The section of this {0} is not square, but its configuration has a diamond (45°) stirrup. Create the reinforcement anyway?"), elementName);
        var taskDialog = CreateDialog(text, TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No | TaskDialogCommonButtons.Cancel, true);
        taskDialog.DefaultButton = TaskDialogResult.No;
        return taskDialog;
    }

    public static TaskDialog NotValidRebarHost()
    {
        return CreateDialog(Localization.GetString("messageNotValidRebarHost",
            "The selected element can not host rebar. It is skipped."), TaskDialogCommonButtons.Ok, true);
    }

    public static TaskDialog RebarWillNotUpdate()
    {
        return CreateDialog(Localization.GetString("messageRebarWillNotUpdate",
            "The selected element has no reinforcement made by this tool. Its reinforcement will not be updated."), TaskDialogCommonButtons.Ok, true);
    }

    public static TaskDialog NoPartsWarning()
    {
        return CreateDialog(Localization.GetString("messageNoParts",
            "The parts of the wall layers could not be read. The whole wall is used instead."), TaskDialogCommonButtons.Ok, false);
    }

    /// <summary>
    /// The dialog for a saved bar type that the document does not have; the first available type
    /// is used instead.
    /// </summary>
    public static TaskDialog ShowTypeNoMatchWarning(OwnerProperty owner)
    {
        var text = string.Format(Localization.GetString("messageTypeNoMatch",
            "The saved rebar type of {0} is not in this project. The first available type is used."), owner);
        return CreateDialog(text, TaskDialogCommonButtons.Ok, true);
    }

    /// <summary>
    /// Lists the bar groups whose saved bar type was replaced; nothing is shown for an empty list.
    /// </summary>
    public static void ShowRebarsWillBeResetListWarning(List<OwnerProperty> owners)
    {
        if (owners == null || owners.Count == 0)
        {
            return;
        }
        var taskDialog = CreateDialog(Localization.GetString("messageRebarsWillBeReset",
            "The saved rebar types of these bar groups are not in this project and will be reset:"), TaskDialogCommonButtons.Ok, false);
        taskDialog.MainContent = string.Join("\n", owners.Select(x => x.ToString()));
        taskDialog.Show();
    }

    /// <summary>
    /// Yes means the user wants the rebar shapes loaded.
    /// </summary>
    public static TaskDialogResult ShowFamilyWarning()
    {
        var taskDialog = CreateDialog(Localization.GetString("messageRebarShapeFamily",
            "No rebar shape is loaded in this project. Load the rebar shapes now?"), TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No, false);
        return taskDialog.Show();
    }

    /// <summary>
    /// Starts Revit's Load Shapes command; it runs once the current command has ended.
    /// </summary>
    public static void PromptToLoadShapes(UIApplication uiApp)
    {
        uiApp.PostCommand(RevitCommandId.LookupPostableCommandId(PostableCommand.LoadShapes));
    }

    /// <summary>
    /// Yes means the user wants families loaded.
    /// </summary>
    public static TaskDialogResult ShowStructuralFamilyWarning(string categoryName, string elementsName)
    {
        var text = string.Format(Localization.GetString("messageStructuralFamily",
            "No concrete family of the category {0} is loaded in this project. Load families for {1} now?"), categoryName, elementsName);
        var taskDialog = CreateDialog(text, TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No, false);
        return taskDialog.Show();
    }

    /// <summary>
    /// The bar type of the named configuration part is not in the project; the host gets none of
    /// its bars.
    /// </summary>
    public static void ShowRebarTypeWarning(string configPart)
    {
        ShowUnlessAccepted(string.Format(Localization.GetString("messageRebarType",
            "The rebar type of {0} is not in this project. The reinforcement of this element is not created."), configPart), TaskDialogCommonButtons.Ok);
    }

    /// <summary>
    /// Cancel stops the bars of this host; Ok goes on without the named group.
    /// </summary>
    public static TaskDialogResult ShowRebarTypeWarningCancel(string configPart)
    {
        return ShowUnlessAccepted(string.Format(Localization.GetString("messageRebarTypeCancel",
            "The rebar type of {0} is not in this project. Go on without these bars?"), configPart), TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel);
    }

    /// <summary>
    /// Cancel stops the fabric of this host; Ok goes on without the named group.
    /// </summary>
    public static TaskDialogResult ShowFabricSheetWarningCancel(string configPart)
    {
        return ShowUnlessAccepted(string.Format(Localization.GetString("messageFabricSheetTypeCancel",
            "The fabric sheet type of {0} is not in this project. Go on without these sheets?"), configPart), TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel);
    }

    /// <summary>
    /// Ok without a dialog once all warnings are accepted; else the warning's answer, and whether
    /// all warnings are accepted from now on.
    /// </summary>
    private static TaskDialogResult ShowUnlessAccepted(string text, TaskDialogCommonButtons buttons)
    {
        if (AcceptAllWarnings)
        {
            return TaskDialogResult.Ok;
        }
        var taskDialog = CreateDialog(text, buttons, true);
        var result = taskDialog.Show();
        AcceptAllWarnings = taskDialog.WasVerificationChecked();
        return result;
    }

    public static void ShowCantSolveShape()
    {
        CreateDialog(Localization.GetString("messageCantSolveShape",
            "A bar shape could not be solved with the given offsets. Some bars may be missing."), TaskDialogCommonButtons.Ok, false).Show();
    }

    public static void ShowCantModifyRebar()
    {
        CreateDialog(Localization.GetString("messageCantModifyRebar",
            "The selected rebar was not made by this tool and can not be modified."), TaskDialogCommonButtons.Ok, false).Show();
    }
}
