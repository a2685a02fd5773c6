// Stand-in for Revit's API: TaskDialog. The stand-in has no screen: Show() prints the dialog to Console.Out
// ("TaskDialog: title / instruction / content", then its buttons and answer) and answers with the answer the caller
// queued (TaskDialog.QueueAnswer); with none queued, the user closes the dialog (Cancel, or Close when the dialog's
// only way out is a Close button).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Retry = 4,
        Yes = 6,
        No = 7,
        Close = 8,
        CommandLink1 = 1001,
        CommandLink2 = 1002,
        CommandLink3 = 1003,
        CommandLink4 = 1004,
    }

    [Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32,
    }

    public enum TaskDialogIcon
    {
        TaskDialogIconNone = 0,
        TaskDialogIconWarning = 1,
        TaskDialogIconError = 2,
        TaskDialogIconInformation = 3,
        TaskDialogIconShield = 4,
    }

    public enum TaskDialogCommandLinkId
    {
        CommandLink1 = 1001,
        CommandLink2 = 1002,
        CommandLink3 = 1003,
        CommandLink4 = 1004,
    }

    public partial class TaskDialog : APIObject
    {
        private static readonly Queue<KeyValuePair<TaskDialogResult, bool>> Answers = new Queue<KeyValuePair<TaskDialogResult, bool>>();
        private readonly List<KeyValuePair<TaskDialogCommandLinkId, string>> _commandLinks = new List<KeyValuePair<TaskDialogCommandLinkId, string>>();
        private bool _verificationChecked;

        public TaskDialog(string title)
        {
            Title = title;
        }

        public string Title { get; set; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string VerificationText { get; set; }
        public string FooterText { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.None;
        public TaskDialogResult DefaultButton { get; set; } = TaskDialogResult.None;
        public TaskDialogIcon MainIcon { get; set; } = TaskDialogIcon.TaskDialogIconNone;
        public string Id { get; set; }

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) => AddCommandLink(id, mainContent, null);

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent, string supportingContent)
        {
            _commandLinks.RemoveAll(link => link.Key == id);
            _commandLinks.Add(new KeyValuePair<TaskDialogCommandLinkId, string>(id, mainContent));
        }

        public bool WasVerificationChecked() => _verificationChecked;

        /// <summary>Prints the dialog and returns the queued answer, or the dialog's cancel (or close) answer when none is queued.</summary>
        public TaskDialogResult Show()
        {
            var buttons = CommonButtons == TaskDialogCommonButtons.None && _commandLinks.Count == 0
                ? TaskDialogCommonButtons.Close
                : CommonButtons;
            var lines = new List<string>
            {
                "TaskDialog: " + Title + " / " + MainInstruction + " / " + MainContent
            };
            foreach (var link in _commandLinks) lines.Add("  [" + link.Key + "] " + link.Value);
            if (buttons != TaskDialogCommonButtons.None) lines.Add("  buttons: " + buttons);
            if (!string.IsNullOrEmpty(VerificationText)) lines.Add("  [ ] " + VerificationText);
            if (!string.IsNullOrEmpty(FooterText)) lines.Add("  " + FooterText);

            TaskDialogResult answer;
            lock (Answers)
            {
                if (Answers.Count > 0)
                {
                    var queued = Answers.Dequeue();
                    answer = queued.Key;
                    _verificationChecked = queued.Value && !string.IsNullOrEmpty(VerificationText);
                }
                else
                {
                    answer = (buttons & TaskDialogCommonButtons.Cancel) == 0 && (buttons & TaskDialogCommonButtons.Close) != 0
                        ? TaskDialogResult.Close
                        : TaskDialogResult.Cancel;
                    _verificationChecked = false;
                }
            }
            lines.Add("  -> " + answer + (_verificationChecked ? " (verification checked)" : string.Empty));
            foreach (var line in lines) Console.Out.WriteLine(line);
            return answer;
        }

        public static TaskDialogResult Show(string title, string mainInstruction) =>
            Show(title, mainInstruction, TaskDialogCommonButtons.Close, TaskDialogResult.Close);

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons) =>
            Show(title, mainInstruction, buttons, TaskDialogResult.None);

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons, TaskDialogResult defaultButton)
        {
            var dialog = new TaskDialog(title)
            {
                MainInstruction = mainInstruction,
                CommonButtons = buttons,
                DefaultButton = defaultButton,
            };
            return dialog.Show();
        }

        /// <summary>Stand-in: queues the user's answer to the next dialog shown (and whether the verification box was ticked).</summary>
        public static void QueueAnswer(TaskDialogResult answer, bool verificationChecked = false)
        {
            lock (Answers) Answers.Enqueue(new KeyValuePair<TaskDialogResult, bool>(answer, verificationChecked));
        }

        /// <summary>Stand-in: forgets the queued answers.</summary>
        public static void ClearAnswers()
        {
            lock (Answers) Answers.Clear();
        }
    }
}
