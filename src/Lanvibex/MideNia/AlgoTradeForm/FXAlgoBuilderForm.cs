using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using jaldaNia;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.OblaNor.Menu;
using Lanvibex.Util;
using Microsoft.CSharp;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    /// <summary>
    /// Editor of a program's source (.alg, or .cs), which it compiles with the framework's C# code
    /// provider, against the program's own assembly, into an executable (.ale) in the AlgoTrade
    /// folder beside the program, where the executor and the chart window load it from.
    /// </summary>
    public class FXAlgoBuilderForm : FXBaseForm
    {
        /// <summary>
        /// This is the source a new file starts with. The compiled output takes its name from the
        /// saved file, not from the class name NewAlgo.
        /// </summary>
        private const string NewProgram =
            "using AlgoTrade;\r\nusing AlgoTrade.Interface;\r\n\r\npublic class NewAlgo : Program\r\n{\r\n" +
            "    [InputParameter] public MDouble Lots = 1;\r\n\r\n" +
            "    public NewAlgo(IAlgoTradeFunction function) : base(function) { }\r\n\r\n" +
            "    public override int Init() { return 0; }\r\n\r\n" +
            "    public override int OnTick() { return 0; }\r\n}\r\n";

        private readonly TextBox tbSource;
        private readonly ListBox lbMessages;
        private string fileName;
        /// <summary>
        /// Entries in this list line up with the first items of lbMessages. Exception and
        /// "Compiled" messages follow them and have no entry here.
        /// </summary>
        private List<CompilerError> errors = new List<CompilerError>();

        public FXAlgoBuilderForm()
        {
            this.Key = FXMenuItemKey.ViewAATBuilder;
            Size = new Size(760, 560);
            tbSource = new TextBox { Multiline = true, AcceptsTab = true, AcceptsReturn = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 10f) };
            lbMessages = new ListBox { Dock = DockStyle.Bottom, Height = 110, HorizontalScrollbar = true };
            lbMessages.DoubleClick += (s, e) => GoToMessage();
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30, WrapContents = false };
            // Compile returns a string, so it is wrapped in a lambda to fit Action.
            foreach (var b in new[] { Tuple.Create("New", (Action)NewFile), Tuple.Create("Open", (Action)OpenFile), Tuple.Create("Save", (Action)(() => Save(false))),
                Tuple.Create("Save As", (Action)(() => Save(true))), Tuple.Create("Compile", (Action)(() => Compile())) })
            {
                Button btn = new Button { Text = RS.T(b.Item1), AutoSize = true };
                btn.Click += (s, e) => b.Item2();
                bar.Controls.Add(btn);
            }
            // Docking runs from the last added control to the first. The bar takes the top and the
            // message list the bottom. The splitter sits just above the message list, and the
            // source box fills what is left.
            Controls.Add(tbSource);
            Controls.Add(new Splitter { Dock = DockStyle.Bottom });
            Controls.Add(lbMessages);
            Controls.Add(bar);
            NewFile();
        }

        public string FileName
        {
            get { return fileName; }
        }

        public string Source
        {
            get { return tbSource.Text; }
            set { tbSource.Text = value; }
        }

        private void UpdateTitle()
        {
            Text = RS.T("Algo Builder") + " - " + (fileName == null ? RS.T("Untitled") : Path.GetFileName(fileName));
        }

        private void NewFile()
        {
            fileName = null;
            tbSource.Text = NewProgram;
            lbMessages.Items.Clear();
            UpdateTitle();
        }

        private void OpenFile()
        {
            string file = FileHelper.ChooseFileName(AlgoTradeConst.AlgoTradeExeuctableFolder, AlgoTradeConst.ALGOTRADE_OPEN_FILES_FILTER, 1);
            if (file != null)
                Open(file);
        }

        public void Open(string file)
        {
            // The file is remembered, so Save writes it back as UTF-8 without a byte order mark,
            // whatever encoding it was read with.
            tbSource.Text = File.ReadAllText(file, FileHelper.GetFileEncoding(file));
            fileName = file;
            lbMessages.Items.Clear();
            UpdateTitle();
        }

        /// <summary>Saves the source as UTF-8 without a byte order mark; false when the user cancels.</summary>
        public bool Save(bool bAskName)
        {
            if (bAskName || fileName == null)
            {
                string file = FileHelper.SaveFileTo(AlgoTradeConst.AlgoTradeExeuctableFolder, AlgoTradeConst.ALGOTRADE_SAVE_FILES_FILTER, 1,
                    AlgoTradeConst.ALGOTRADE_FILES_EXTENSION, RS.T("Save"), fileName == null ? "" : Path.GetFileName(fileName));
                if (file == null)
                    return false;
                fileName = file;
            }
            File.WriteAllText(fileName, tbSource.Text, new UTF8Encoding(false));
            UpdateTitle();
            return true;
        }

        /// <summary>
        /// Saves and compiles the source into AlgoTrade/&lt;file name&gt;.ale; the path, or null
        /// when it was not saved or has errors, which are listed.
        /// </summary>
        public string Compile()
        {
            // Compiling always saves first. A new file prompts for a name, and cancelling returns
            // null with the old messages still listed.
            if (!Save(false))
                return null;
            lbMessages.Items.Clear();
            errors.Clear();
            // The output is named after the saved file: Foo.alg compiles to Foo plus the
            // executable extension, in the AlgoTrade folder. Each compile overwrites it.
            string output = Path.Combine(AlgoTradeConst.AlgoTradeExeuctableFolder, Path.GetFileNameWithoutExtension(fileName) + "." + AlgoTradeConst.ALGOTRADE_EXECUTABLE_EXTENSION);
            // Referencing the assembly of AlgoTrade.Program lets the source derive from Program.
            // This constructor leaves GenerateExecutable false, so the output is a library.
            CompilerParameters options = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Drawing.dll", "System.Windows.Forms.dll", typeof(AlgoTrade.Program).Assembly.Location }, output);
            try
            {
                using (CSharpCodeProvider provider = new CSharpCodeProvider())
                {
                    CompilerResults results = provider.CompileAssemblyFromSource(options, tbSource.Text);
                    errors = results.Errors.Cast<CompilerError>().ToList();
                    foreach (CompilerError error in errors)
                        lbMessages.Items.Add(string.Format("({0},{1}) {2} {3}: {4}", error.Line, error.Column, error.IsWarning ? "warning" : "error", error.ErrorNumber, error.ErrorText));
                    // Warnings are listed, but they do not stop the output from being returned.
                    if (results.Errors.HasErrors)
                        return null;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Error, "Failed to compile " + fileName, ex);
                lbMessages.Items.Add(ex.Message);
                return null;
            }
            lbMessages.Items.Add(RS.T("Compiled") + ": " + output);
            return output;
        }

        private void GoToMessage()
        {
            // Only indexes below errors.Count belong to compiler messages. Other lines do nothing
            // when double-clicked.
            CompilerError error = lbMessages.SelectedIndex >= 0 && lbMessages.SelectedIndex < errors.Count ? errors[lbMessages.SelectedIndex] : null;
            if (error == null || error.Line <= 0 || error.Line > tbSource.Lines.Length)
                return;
            // Compiler lines are 1-based and TextBox lines are 0-based. The column is not used,
            // and the whole line is selected.
            int start = tbSource.GetFirstCharIndexFromLine(error.Line - 1);
            tbSource.Select(start, tbSource.Lines[error.Line - 1].Length);
            tbSource.Focus();
        }
    }
}
