// Stand-in for Revit's API: posting one of Revit's own commands, which Revit runs once the current command has ended.
// The stand-in has no Revit commands to run: a posted command is written to Console.Out and kept in the list
// UIApplication.PostedCommands (the stand-in's own), in the order posted.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public enum PostableCommand
    {
        LoadShapes = 0,
        LoadAutodeskFamily = 1,
        LoadAsGroup = 2,
        StructuralRebar = 3,
    }

    public partial class RevitCommandId
    {
        private RevitCommandId(string name, int id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; }
        public int Id { get; }

        public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand) =>
            new RevitCommandId("ID_" + postableCommand, 30000 + (int)postableCommand);

        public override string ToString() => Name;
    }

    public partial class UIApplication
    {
        private static readonly List<RevitCommandId> Posted = new List<RevitCommandId>();

        /// <summary>Stand-in: the commands posted so far (Revit would run each after the command that posted it).</summary>
        public static IList<RevitCommandId> PostedCommands => Posted;

        public void PostCommand(RevitCommandId commandId)
        {
            if (commandId == null) throw new ArgumentNullException(nameof(commandId));
            Console.Out.WriteLine("PostCommand: " + commandId.Name);
            Posted.Add(commandId);
        }
    }
}
