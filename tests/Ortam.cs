using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsFormsApplication2.Tests
{
    /// <summary>
    /// Test helpers: the stand-in database, the vendor stand-in's data folder, and a UI thread
    /// with a message loop on which the program's own steps run as they do in the program.
    /// </summary>
    static class Ortam
    {
        public const string Firma = "1001";

        public static string VendorData => Environment.GetEnvironmentVariable("VENDOR_DATA") ?? "/tmp/vdata";

        public static string Base => AppDomain.CurrentDomain.BaseDirectory;

        public static int Exec(string sql, params object[] nameValues)
        {
            using (SqlConnection con = new allClass().connectToDB())
            {
                con.Open();
                SqlCommand cmd = new SqlCommand(sql, con);
                for (int i = 0; i < nameValues.Length; i += 2)
                    cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                return cmd.ExecuteNonQuery();
            }
        }

        public static DataTable Query(string sql, params object[] nameValues)
        {
            using (SqlConnection con = new allClass().connectToDB())
            {
                SqlDataAdapter da = new SqlDataAdapter(sql, con);
                for (int i = 0; i < nameValues.Length; i += 2)
                    da.SelectCommand.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                DataTable t = new DataTable();
                da.Fill(t);
                return t;
            }
        }

        public static void Clear(params string[] tables)
        {
            foreach (string t in tables)
                Exec("DELETE FROM " + t);
        }

        /// <summary>Rows the vendor's panel holds for a list type of the test firm.</summary>
        public static void ServiceRows(string type, object rows, string firma = Firma)
        {
            string dir = Path.Combine(VendorData, "lists", firma);
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, type + ".json");
            if (rows == null) File.Delete(file);
            else File.WriteAllText(file, JsonConvert.SerializeObject(rows));
        }

        /// <summary>The JSON of every upload of a type the stand-in has kept, oldest first.</summary>
        public static JObject[] Uploads(string type, string firma = Firma)
        {
            string dir = Path.Combine(VendorData, "uploads", firma, type);
            if (!Directory.Exists(dir)) return new JObject[0];
            string[] files = Directory.GetFiles(dir, "*.json");
            Array.Sort(files);
            return Array.ConvertAll(files, f => JObject.Parse(File.ReadAllText(f)));
        }

        public static void ClearUploads(string type, string firma = Firma)
        {
            string dir = Path.Combine(VendorData, "uploads", firma, type);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static Control ui;

        /// <summary>Titles of the dialogs the program opened on the UI thread, in order.</summary>
        public static readonly System.Collections.Generic.List<string> Dialogs = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Runs body on the tests' one UI thread (STA, with a WinForms message loop), as the
        /// program's steps run on its UI thread, and returns when the body's task has finished.
        /// </summary>
        public static void OnUi(Func<Task> body, int seconds = 120)
        {
            lock (typeof(Ortam))
            {
                if (ui == null)
                {
                    ManualResetEvent ready = new ManualResetEvent(false);
                    Thread t = new Thread(() =>
                    {
                        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                        ui = new Control();
                        ui.CreateControl();
                        IntPtr h = ui.Handle;
                        // The program's message boxes and dialogs (ShowDialog) are closed as they
                        // open, and their titles are kept for the tests.
                        System.Windows.Forms.Timer kapatici = new System.Windows.Forms.Timer { Interval = 100 };
                        kapatici.Tick += (s, e) =>
                        {
                            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                            {
                                Dialogs.Add(f.Text);
                                f.Close();
                            }
                        };
                        kapatici.Start();
                        ready.Set();
                        Application.Run();
                    });
                    t.IsBackground = true;
                    t.SetApartmentState(ApartmentState.STA);
                    t.Start();
                    ready.WaitOne();
                }
            }
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            ui.BeginInvoke(new Action(async () =>
            {
                try { await body(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }));
            if (!done.WaitOne(seconds * 1000)) throw new TimeoutException("UI body did not finish");
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>Pumps messages until the condition holds.</summary>
        public static async Task Until(Func<bool> condition, int seconds = 120)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException("condition not met");
                await Task.Delay(20);
            }
        }

        /// <summary>The main window as Program.Main makes it, with the app key set as the cycle sets it.</summary>
        public static anasayfa Anasayfa()
        {
            Environment.CurrentDirectory = Base;
            anasayfa form = new anasayfa(Firma, "1");
            Set(form, "appKey", "TESTKEY");
            return form;
        }

        public static async Task Call(object target, string method, params object[] args)
        {
            object r = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            if (r is Task task) await task;
        }

        public static object Get(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
