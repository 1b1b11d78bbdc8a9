using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The lab classes and the form keep static connections: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OUTInterface.Tests
{
    /// <summary>
    /// frmMain as Program.Main opens it (its Load reads settings and the lab list), with the dialogs it shows answered.
    /// </summary>
    public static class Ui
    {
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        public static frmMain Open()
        {
            // The program reads its files beside the running exe; under the test runner that is the runner's folder.
            foreach (string file in new[] { "setting.xml", "log4net.config" })
            {
                System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), System.IO.Path.Combine(Application.StartupPath, file), true);
            }
            frmMain form = new frmMain();
            form.Show();
            Get<Timer>(form, "timer0").Stop();
            Get<Timer>(form, "timer1").Stop();
            return form;
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Any).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, Any).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, Any).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Runs act; each dialog it opens goes to answer (message boxes are closed), and their texts are returned.
        /// </summary>
        public static List<string> Dialogs(Action act, Action<Form> answer = null)
        {
            List<string> texts = new List<string>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    FieldInfo msg = f.GetType().GetField("msgbox_text", Any);
                    texts.Add(msg != null ? (string)msg.GetValue(f) : f.Text);
                    if (msg == null && answer != null) answer(f); else f.Close();
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                timer.Dispose();
            }
            return texts;
        }

        /// <summary>
        /// Answers an input box (the result lookup's) with the given text.
        /// </summary>
        public static Action<Form> Input(string text)
        {
            return f =>
            {
                f.Controls.OfType<TextBox>().First().Text = text;
                f.AcceptButton.PerformClick();
            };
        }

        public static FarPoint.Win.Spread.SheetView Sheet(frmMain form, string grid)
        {
            return Get<SpreadGrid.ucSpreadGrid>(form, grid).winSpread_Sheet1;
        }

        public static string Cell(FarPoint.Win.Spread.SheetView sheet, int row, string tag)
        {
            return Convert.ToString(sheet.Cells[row, sheet.Columns[tag].Index].Value);
        }

        /// <summary>
        /// Selects the lab row with this lab code (A02MCOD) in the lab list, as a user's click does, and returns it.
        /// </summary>
        public static int SelectLab(frmMain form, string code)
        {
            FarPoint.Win.Spread.SheetView sheet = Sheet(form, "spdCucdList");
            int row = Enumerable.Range(0, sheet.RowCount).First(i => Cell(sheet, i, "A02MCOD") == code);
            sheet.ActiveRowIndex = row;
            return row;
        }

        public static string Text(frmMain form, string box)
        {
            return Get<TextBox>(form, box).Text;
        }
    }
}
