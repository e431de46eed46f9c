/*
 * Holds one card record as a mutable object: each property returns and stores its private field
 * unchanged, with no validation, lookups or database access. An unset KartNo or Plaka therefore
 * reads null, and an unset CariID or BayiID reads Guid.Empty.
 */
using System;
using System.Data.SqlClient;

namespace LordeVel.Classes
{
    public class KartlarClass {
        private string kartSeri;

        public string KartSeri {
            get { return kartSeri; }
            set { kartSeri = value; }
        }

        private int kartTurID;

        public int KartTurID {
            get { return kartTurID; }
            set { kartTurID = value; }
        }

        private string kartNo;

        public string KartNo {
            get { return kartNo; }
            set { kartNo = value; }
        }

        private Guid cariID;

        public Guid CariID {
            get { return cariID; }
            set { cariID = value; }
        }

        private string plaka;

        public string Plaka {
            get { return plaka; }
            set { plaka = value; }
        }

        private Guid bayiID;

        public Guid BayiID {
            get { return bayiID; }
            set { bayiID = value; }
        }

        private bool aktif;

        public bool Aktif {
            get { return aktif; }
            set { aktif = value; }
        }

        /// <summary>
        /// KartTipi is a free string kept apart from the numeric KartTurID; neither is derived from
        /// the other.
        /// </summary>
        private string kartTipi;

        public string KartTipi {
            get { return kartTipi; }
            set { kartTipi = value; }
        }

    }


}
