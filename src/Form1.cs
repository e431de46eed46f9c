using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Windows.Forms;
using LordeVel.Classes;

namespace LordeVel
{
    /// <summary>
    /// The main window. When it opens it loads the connection list, the automation firm and the
    /// dealer's records, and TabloKayitlari starts the upload thread.
    /// </summary>
    public class Form1 : Form
    {
        public Form1()
        {
            Text = "LordeVel";
            Load += Form1_Load;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Baglanti.txt beside the exe holds one value a line: server, database, user id.
            YerelSinif.list = new ArrayList(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Baglanti.txt")));
            YerelSinif.AutomationFirm = new DataBaseConnection(YerelSinif.list).AutomationFirm();
            // Reads the dealer's ids from BayiBilgisi and starts the upload thread.
            new TabloKayitlari();
        }

        /// <summary>
        /// True when the central service at its URL setting answers.
        /// </summary>
        public static bool BaglantiVarmi()
        {
            try
            {
                HttpWebRequest istek = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.LordeVel_DravidorWebService_ElitFirstService);
                istek.Timeout = 10000;
                using (istek.GetResponse())
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
