/*
 * Holds one user's login, context, server and program names together with a session number and an
 * active flag. These are plain get/set properties with no checks and no behavior of their own.
 */
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Data.SqlClient;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    public class User
    {
        private string  _login;
        private string  _context;
        private string  _server;
        private string  _program;
        private int     _idSession;
        private bool    _active;

        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }

        public string Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public string Server
        {
            get { return _server; }
            set { _server = value; }
        }

        public string Program
        {
            get { return _program; }
            set { _program = value; }
        }

        public int SessionID
        {
            get { return _idSession; }
            set { _idSession = value; }
        }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public User(string login, string context, string server, string programa)
        {
            Login = login;
            Context = context;
            Server = server;
            Program = programa;
            // A new instance starts with SessionID -1 and Active false; the constructor only
            // records the four names and never assigns a real session.
            SessionID = -1;
            Active = false;
        }
    }
}
