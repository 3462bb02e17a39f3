/*
 * Manual proxy address and login; an empty User means default Windows credentials.
 */
namespace MIVORIO.BIZ.Elm {
    public class ElmWebProxy {
        public string Host {
            get;
            set;
        }

        public string User {
            get;
            set;
        }

        public string Password {
            get;
            set;
        }
    }
}
