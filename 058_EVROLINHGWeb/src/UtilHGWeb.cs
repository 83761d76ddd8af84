/*
 * Web utilities: static helpers for the application path, appSettings values and content types by
 * file format, plus instance methods that fill a TreeViewSL from rows read by ArbolBD. CargarNodos
 * makes the first row the expanded root. It attaches each later row under the node whose code
 * matches its CodPadre, found through a Hashtable that BuscarNodo searches. Every node gets
 * insert, update and delete links built with ComandoJS.
 */
using System;
using System.Web;
using System.Data;
using System.Collections;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;

namespace EVROLIN.HG.Web
{
    public class UtilHGWeb
    {
        private Motor Motor;
        private Certificado Certificado;

        public static string GetApplicationPath()
        {
            //Return the path to the application, appending the '/' if necessary
            string path = HttpContext.Current.Request.ApplicationPath;
            // Adds a trailing '/', so "/app" becomes "/app/" while the site root "/" stays as it
            // is.
            if (!path.EndsWith("/")) path += "/";
            return path;
        }

        public static string LeerConfiguracion(string sKey)
        {
            String sRetorno;

            System.Configuration.AppSettingsReader valores = new System.Configuration.AppSettingsReader();
            sRetorno = valores.GetValue(sKey, typeof(String)).ToString();
            return sRetorno;
        }

        /// <summary>
        /// Obtener ContentType segun el formato
        /// </summary>
        /// <param name="Formato">Formato del archivo PDF DOC HTML TXT</param>
        /// <returns>ContentType</returns>
        public static string ContentTypeSegunFormato(string Formato)
        {
            // Matching is case-sensitive, and any other value becomes "application/" plus the
            // value, e.g. "PDF" gives "application/PDF".
            switch (Formato)
            {
                case "HTML":
                    return "text/html";
                case "TXT":
                    return "text/plain";
                case "DOC":
                    return "application/msword";
                default:
                    return "application/" + Formato;
            }
        }

        public void CargarNodos(TreeViewSL TreeView, string Codigo, string Descripcion, string Tabla, string CodPadre, string CodPadreLike, Motor Motor)
        {
            DataTable dt;
            Hashtable ListaNodos = new Hashtable();
            ArbolBD bd = new ArbolBD(Motor);

            try
            {
                dt = bd.CargarNodos(Codigo, Descripcion, CodPadre, CodPadreLike, Tabla);
                // An empty result leaves the tree untouched.
                if (dt.Rows.Count == 0) return;

                DataRow dr = dt.Rows[0];
                TreeNodeSL NodoPadre;
                // Primer Registro va al Tree
                NodoPadre = new TreeNodeSL(dr["Codigo"].ToString(), dr["Descripcion"].ToString(), TreeView.ComandoJS("ComandoInsertar", dr["Codigo"].ToString()), TreeView.ComandoJS("ComandoActualizar", dr["Codigo"].ToString()), TreeView.ComandoJS("ComandoEliminar", dr["Codigo"].ToString()));
                NodoPadre.SelectAction = TreeNodeSelectAction.Select;
                NodoPadre.Expanded = true;
                TreeView.Nodes.Add(NodoPadre);

                TreeNodeSL Nodo;
                for (int iFila=1;iFila <dt.Rows.Count;iFila++)
                {
                    dr = dt.Rows[iFila];
                    // Rows must come with each parent before its children. Consecutive rows with
                    // the same parent reuse NodoPadre without a lookup. The root is never put in
                    // ListaNodos, so a row under the root is accepted only while NodoPadre is
                    // still the root. An unknown parent throws.
                    if (NodoPadre.Value != dr["CodPadre"].ToString())
                    {
                        NodoPadre = BuscarNodo(ListaNodos, dr["CodPadre"].ToString());
                        if (NodoPadre == null)
                        {
                            throw new System.ApplicationException(string.Format("No se encuentra información de CodPadre  = {0} En funcion CargarNodos", dr["CodPadre"].ToString()));
                        }
                    }
                    Nodo = new TreeNodeSL(dr["Codigo"].ToString(), dr["Descripcion"].ToString(), TreeView.ComandoJS("ComandoInsertar", dr["Codigo"].ToString()), TreeView.ComandoJS("ComandoActualizar", dr["Codigo"].ToString()), TreeView.ComandoJS("ComandoEliminar", dr["Codigo"].ToString()));
                    Nodo.SelectAction = TreeNodeSelectAction.Select;
                    Nodo.Expanded = false;
                    NodoPadre.ChildNodes.Add(Nodo);
                    // A duplicate Codigo makes Hashtable.Add throw.
                    ListaNodos.Add(dr["Codigo"].ToString(), Nodo);
                }

                int iTope = int.Parse(Motor.LeerConfiguracion(1925, "100").ToString());
                // The limit check runs after the tree is filled, so the nodes stay added when it
                // throws.
                if (Motor.TopeRegistros(dt, iTope)) throw new System.ApplicationException("Tope alcanzado. Es posible que no se hayan cargado todos los registros");

            }
            finally
            {
                // The ArbolBD is disposed on every path, including the exceptions above.
                if (bd != null) bd.Dispose();
            }
        }

        public TreeNodeSL BuscarNodo(Hashtable ListaNodos, string Valor)
        {
            // Returns null for an unknown code, which CargarNodos turns into an exception.
            if (ListaNodos.ContainsKey(Valor)) return (TreeNodeSL)ListaNodos[Valor];
            return null;
        }

    }
}
