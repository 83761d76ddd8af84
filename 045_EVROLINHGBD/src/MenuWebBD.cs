/*
 * Loads web menu entries, a breadcrumb trail and the current user's favorites into one typed
 * dataset, and adds or removes favorites. Every method builds a command through Motor on the
 * single connection cnBD created in the constructor. The query results land in dsMenuWeb's
 * MenuWeb_TH table (the menu loaders) or its Menu table (breadcrumb and favorites), which the two
 * properties expose. Menu queries hide entries the user's roles do not grant, except for the user
 * "HUMANO". The shared field dcSel is reassigned by each method's using block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Linq;

namespace EVROLIN.HG.BD
{
    public class MenuWebBD : BaseBD
    {
        #region Variables
        /// <summary>
        /// Holds MenuWeb_TH, filled by the CargarDatos variants, and Menu, filled by both the
        /// breadcrumb and the favorites, so those two overwrite or mix with each other in the same
        /// table.
        /// </summary>
        private MenuWebDs dsMenuWeb;
        /// <summary>
        /// Shared by all query methods; each one assigns a fresh command here, so only the current
        /// call's command is meaningful.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Created once per instance and released in Dispose; methods pass it to Motor.CrearCommand
        /// rather than opening their own connections.
        /// </summary>
        private IDbConnection cnBD;
        #endregion

        #region Constructores
        public MenuWebBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsMenuWeb = new MenuWebDs();
            cnBD = Motor.CrearConnection();
        }
        #endregion

        /// <summary>
        /// Managed members are disposed only when called with disposing true, but the fields are
        /// nulled in both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsMenuWeb.Dispose();
            }

            cnBD = null;
            dsMenuWeb = null;

            base.Dispose(disposing);
        }

        #region Metodos
        /// <summary>
        /// Método para cargar datos de la tabla MenuWeb
        /// </summary>
        public void CargarDatos(string CodMenu, bool bMenuProceso = false)
        {
            // Main configuration entry 24, defaulting to "N"; when it is "S" the role filter drops
            // the "Objeto is null or" branch. Items with a null Objeto are then shown only if the
            // EXISTS matches, which an equality on a null Objeto cannot do.
            string sConfigTodos = this.Motor.LeerConfiguracionPrincipal(24, "N");

            int iCantDigitos = CodMenu.Trim().Length / 2;
            string sCondicionMenu = "";
            string sRolUsuario = "";

            using (dcSel = Motor.CrearCommand(cnBD))
            {
                #region RolUsuario
                // Case-insensitive, so "humano" also skips the role filter and sees every active
                // item.
                if (string.Compare(Motor.Certificado.Usuario, "HUMANO", true) != 0)
                {
                    // An item passes if one of the user's roles has an action code that is a
                    // prefix of an AccionObjeto code for the same object (compared upper-cased)
                    // and the same Permiso. For example, role action "01" matches object action
                    // "0105" through LIKE '01%'.
                    sRolUsuario =   " and (" +
                                        (sConfigTodos.Equals("S", StringComparison.OrdinalIgnoreCase) ? String.Empty : "Objeto is null or") +
                                        " exists(" +
                                            "Select * " +
                                            "from  RolAccion_TH RA, " +
                                                    "AccionObjeto_TH AO, " +
                                                    "RolUsuario_TH     RU " +
                                            "Where RA.Rol  = RU.Rol and " +
                                                  "AO.CodAccion like RA.CodAccion " + Motor.Sql.Concat() + "'%' and " +
                                                  Motor.Sql.Upper("Usuario") + "=" + Motor.Sql.Cadena(Motor.Certificado.Usuario.ToUpper()) + " and " +
                                                  Motor.Sql.Upper("AO.Objeto") + "=" + Motor.Sql.Upper("MW.Objeto") + " and    AO.Permiso = MW.Permiso" +
                                            " )" +
                                        ")";
                }
                #endregion
                // CodMenu only decides whether this level condition applies; its value is not used
                // in the query.
                if (CodMenu != "") sCondicionMenu = " and (Nivel>=0 or Expandible='N') ";


                // Regular menus keep rows whose ESPROCESO is null or 'N'; process menus keep rows
                // flagged 'S' or having a process parent.
                sCondicionMenu += !bMenuProceso ? " AND (MW.ESPROCESO IS NULL OR MW.ESPROCESO = 'N') " : 
                    " AND (MW.ESPROCESO = 'S' OR MW.CODMENUWEBPADREPROCESO IS NOT NULL) ";


                // In process mode the process parent is aliased to CODMENUWEBPADRE so readers of
                // the table use one column name, while ESPADRE still counts children through the
                // regular CODMENUWEBPADRE column.
                dcSel.CommandText = @"Select    MW.CODMENUWEB, MW.MENUWEB, MW.IMGNORMAL, MW.IMGCANDIDATO, MW.IMGSELECCIONADO, MW.EXPANDIBLE, 
                                            " + (!bMenuProceso ? "MW.CODMENUWEBPADRE" : "MW.CODMENUWEBPADREPROCESO CODMENUWEBPADRE") + @", MW.URL, MW.ORDEN, MW.NIVEL, MW.ACTIVO, MW.TIP, MW.MODULO, MW.OBJETO, MW.PERMISO, 
                                            (SELECT CASE WHEN COUNT(1) > 0 THEN 'S' ELSE 'N' END FROM MENUWEB_TH MW2 WHERE MW2.CODMENUWEBPADRE = MW.CODMENUWEB) ESPADRE, ICONO " +
                                    " from MenuWeb_TH MW WHERE Activo = 'S' " + sCondicionMenu + sRolUsuario +
                                    " order by Orden ";                
                Motor.CargarDatos(dsMenuWeb.MenuWeb_TH, dcSel, false);
                dcSel.Dispose();
            }
        }

        /// <summary>
        /// Returns the same columns and filters as CargarDatos, with these query differences: the
        /// level condition is skipped for a whitespace-only CodMenu, ESPROCESO null is handled
        /// through SiNulo, ESPADRE uses EXISTS, and the object comparison in the role filter is not
        /// upper-cased.
        /// </summary>
        public void CargarDatos2(string CodMenu, bool bMenuProceso = false)
        {
            string sConfigTodos = this.Motor.LeerConfiguracionPrincipal(24, "N");
            string sRolUsuario = "";

            using (dcSel = Motor.CrearCommand(cnBD))
            {
                #region RolUsuario (OPTIMIZADO)
                if (string.Compare(Motor.Certificado.Usuario, "HUMANO", true) != 0)
                {
                    // The action-code prefix match is written as a range, from RA.CODACCION up to
                    // RA.CODACCION followed by the character with code 255. For role "01" this
                    // accepts "01", "0105" and "01ZZ". It still rejects "02", as long as the
                    // following characters sort below that character.
                    sRolUsuario = $@"  
                                    AND (
                                            {(sConfigTodos.Equals("S", StringComparison.OrdinalIgnoreCase) ? string.Empty : "MW.OBJETO IS NULL OR ")}
                                            EXISTS (
                                                SELECT 1
                                                FROM ROLUSUARIO_TH RU
                                                JOIN ROLACCION_TH RA 
                                                     ON RA.ROL = RU.ROL
                                                JOIN ACCIONOBJETO_TH AO 
                                                     ON AO.CODACCION >= RA.CODACCION
                                                    AND AO.CODACCION <  RA.CODACCION {Motor.Sql.Concat()} {Motor.Sql.ObtenerCharASCII("255")}
                                                WHERE {Motor.Sql.Upper("RU.USUARIO")} = {Motor.Sql.Cadena(Motor.Certificado.Usuario.ToUpper())}
                                                AND AO.OBJETO  = MW.OBJETO
                                                AND AO.PERMISO = MW.PERMISO
                                            )
                                          )
                                    ";
                }
                #endregion

                // The level condition and the regular-or-process condition are inlined here,
                // joined with the role filter built above.
                dcSel.CommandText = $@"
                                    SELECT
                                            MW.CODMENUWEB,
                                            MW.MENUWEB,
                                            MW.IMGNORMAL,
                                            MW.IMGCANDIDATO,
                                            MW.IMGSELECCIONADO,
                                            MW.EXPANDIBLE,
                                            {(!bMenuProceso ? "MW.CODMENUWEBPADRE" : "MW.CODMENUWEBPADREPROCESO CODMENUWEBPADRE")},
                                            MW.URL,
                                            MW.ORDEN,
                                            MW.NIVEL,
                                            MW.ACTIVO,
                                            MW.TIP,
                                            MW.MODULO,
                                            MW.OBJETO,
                                            MW.PERMISO,
                                            CASE 
                                                WHEN EXISTS (
                                                    SELECT 1 
                                                    FROM MENUWEB_TH H
                                                    WHERE H.CODMENUWEBPADRE = MW.CODMENUWEB
                                                ) THEN 'S'
                                                ELSE 'N'
                                            END AS ESPADRE,
                                            MW.ICONO
                                    FROM MENUWEB_TH MW
                                    WHERE MW.ACTIVO = 'S'
                                    {(!string.IsNullOrWhiteSpace(CodMenu) ? " AND (MW.NIVEL >= 0 OR MW.EXPANDIBLE = 'N') " : string.Empty)}{(!bMenuProceso ? " AND " + Motor.Sql.SiNulo("MW.ESPROCESO", Motor.Sql.Cadena("N")) + " = 'N' " : " AND (MW.ESPROCESO = 'S' OR MW.CODMENUWEBPADREPROCESO IS NOT NULL) ")}
                                      {sRolUsuario}
                                    ORDER BY MW.ORDEN";

                Motor.CargarDatos(dsMenuWeb.MenuWeb_TH, dcSel, false);
                dcSel.Dispose();
            }
        }

        /// <summary>
        /// Loads either the top-level rows (Nivel &lt;= 0) when CodMenuPadre is blank, or the
        /// active children of that parent with Nivel &gt; 0. Its role filter always allows null
        /// Objeto, since the configuration entry is not read.
        /// </summary>
        public void CargarDatosMenu(string CodMenuPadre)
        {
            string sCondicionMenu = "";
            string sRolUsuario = "";

            using (dcSel = Motor.CrearCommand(cnBD))
            {
                if (String.Compare(Motor.Certificado.Usuario, "HUMANO", true) != 0)
                {
                    sRolUsuario = " and (Objeto is null or exists(Select * " +
                                         "from  RolAccion_TH RA, " +
                                                "AccionObjeto_TH AO, " +
                                                "RolUsuario_TH     RU " +
                                         "Where RA.Rol  = RU.Rol and " +
                                               "AO.CodAccion like RA.CodAccion " + Motor.Sql.Concat() + "'%' and " +
                                               Motor.Sql.Upper("Usuario") + "=" + Motor.Sql.Cadena(Motor.Certificado.Usuario.ToUpper()) + " and " +
                                               Motor.Sql.Upper("AO.Objeto") + "=" + Motor.Sql.Upper("MW.Objeto") + " and    AO.Permiso = MW.Permiso" +
                                               " ))";
                }
                // A whitespace-only code takes the top-level branch below but still adds this
                // condition. In that case only non-expandible rows with Nivel <= 0 come back.
                if (CodMenuPadre != "") sCondicionMenu = " and (Nivel>0 or Expandible='N')";

                dcSel.CommandText = "Select * from MenuWeb_TH MW";
                if (string.IsNullOrWhiteSpace(CodMenuPadre))
                    dcSel.CommandText += " where Activo='S' AND Nivel <= 0 ";
                else
                {
                    // CrearParam returns the provider's placeholder text for the parameter, and
                    // ValorParam sets its value, so the parent code is never concatenated into the
                    // SQL.
                    dcSel.CommandText += " where Activo='S' AND Nivel > 0 AND CodMenuWebPadre = " + Motor.CrearParam(dcSel, "CodMenuWebPadre") + " ";
                    Motor.ValorParam(dcSel, "CodMenuWebPadre", CodMenuPadre);
                }
                dcSel.CommandText += sCondicionMenu + sRolUsuario + " order by Orden";

                Motor.CargarDatos(dsMenuWeb.MenuWeb_TH, dcSel, false);
                dcSel.Dispose();
            }
        }
        /// <summary>
        /// Método obtener el codigo del padre de un menú
        /// </summary>
        private string CodMenuWebPadre(string CodMenuWeb)
        {
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select CodMenuWebPadre from MenuWeb_TH where CodMenuWeb = " + Motor.CrearParam(dcSel, "CodMenuWeb");
                Motor.ValorParam(dcSel, "CodMenuWeb", CodMenuWeb);

                // An empty string is passed as the fallback; CargarMigaPan treats an empty result
                // as reaching the root.
                return (string)Motor.LeerEscalar(dcSel, "");
            }
        }

        /// <summary>
        /// Método para adicionar un item a la miga de pan
        /// </summary>
        private void AgregarMigaPan(string CodMenuWeb)
        {
            IDataReader dr;

            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select MenuWeb ,Url from MenuWeb_TH where CodMenuWeb = " + Motor.CrearParam(dcSel, "CodMenuWeb");
                Motor.ValorParam(dcSel, "CodMenuWeb", CodMenuWeb);
                // The connection is opened explicitly because a data reader needs an open
                // connection; the finally block closes it even if reading throws.
                dcSel.Connection.Open();

                try
                {
                    dr = Motor.CrearDataReader(dcSel);
                    if ((dr).Read())
                    {
                        // MenuWeb is cast directly, so a null name would throw, while
                        // Convert.ToString turns a DBNull Url into an empty string.
                        dsMenuWeb.Menu.AddMenuRow((string)(dr)["MenuWeb"], Convert.ToString((dr)["Url"]));
                    }
                    (dr).Close();
                }
                finally
                {
                    dcSel.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Método para cargar la miga de pan
        /// </summary>
        public void CargarMigaPan(string CodMenuWeb)
        {
            // Cleared first so the trail for a new item does not append to a previous one.
            dsMenuWeb.Menu.Clear();

            int i = 0;
            string sCodPadre;
            // At most ten ancestor levels are followed, which also ends the walk if parent links
            // form a cycle. For example, if C has parent B, B has parent A, and A has no parent, a
            // call with C adds B, then A, then stops. The item itself is not added, and the
            // nearest parent comes first.
            while (i < 10)
            {
                i++;
                sCodPadre = CodMenuWebPadre(CodMenuWeb);
                if (sCodPadre == "")
                {
                    break;
                }
                else
                {
                    AgregarMigaPan(sCodPadre);
                    CodMenuWeb = sCodPadre;
                }
            }
        }

        /// <summary>
        /// Método para cargar los favoritos
        /// </summary>
        public void CargarFavoritos()
        {
            // MenuFavorito is aliased as Menu so the result fits the Menu table's columns; this is
            // the same table the breadcrumb fills.
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select MenuFavorito Menu ,Url from MenuFavorito_TH where usuario = " + Motor.CrearParam(dcSel, "Usuario") + " order by MenuFavorito";
                Motor.ValorParam(dcSel, "Usuario", Motor.Certificado.Usuario);

                Motor.CargarDatos(dsMenuWeb.Menu, dcSel);
            }
        }

        public int ConteoFavoritos()
        {
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select Count(*) from MenuFavorito_TH where usuario = " + Motor.CrearParam(dcSel, "Usuario");
                Motor.ValorParam(dcSel, "Usuario", Motor.Certificado.Usuario);

                // Parsing the text form accepts whatever numeric type the provider returns for
                // Count(*).
                return int.Parse(Motor.LeerEscalar(dcSel).ToString());
            }
        }

        public int ConteoMenuUrl(string Url)
        {
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select Count(*) from MenuWeb_TH where Url= " + Motor.CrearParam(dcSel, "Url");
                Motor.ValorParam(dcSel, "Url", Url);

                // Exact match on Url, so a differing query string or letter case counts as a
                // different entry.
                return int.Parse(Motor.LeerEscalar(dcSel).ToString());
            }
        }

        /// <summary>
        /// Método para validar que el menú del usuario conceda el control: si opciones activas del menú abren el control
        /// (IdControl de su Url), el usuario debe tener el permiso (Objeto, Permiso) de alguna de ellas
        /// </summary>
        public void PermisoControl(params string[] IdControles)
        {
            // Holds the last denial, so that it is rethrown only if no matching row grants access.
            // If no active Url names any of the given controls, the method returns without
            // checking anything.
            ApplicationException eSinPermiso = null;

            using (dcSel = Motor.CrearCommand(cnBD))
            {
                // Upper-casing the column makes the LIKE catch "IdControl=" in any letter case;
                // the regex below then extracts the value.
                dcSel.CommandText = "Select Url, Objeto, Permiso from MenuWeb_TH where Activo = 'S' and " + Motor.Sql.Upper("Url") + " like '%IDCONTROL=%'";

                foreach (DataRow Fila in Motor.CargarDatos(dcSel).Rows)
                {
                    // Takes the text after "?IdControl=" or "&IdControl=" up to the next & or #.
                    // For example, "Form.aspx?IdControl=ABC&x=1" yields "ABC".
                    string sIdControl = System.Text.RegularExpressions.Regex.Match(Fila["Url"].ToString(), "[?&]IdControl=([^&#]*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Groups[1].Value;
                    if (!IdControles.Any(x => string.Compare(x, sIdControl, true) == 0)) continue;
                    // A matching item with no Objeto grants access at once, matching the menu
                    // filter that shows such items.
                    if (Fila.IsNull("Objeto")) return;

                    try
                    {
                        // Seguridad.Permiso signals denial by throwing ApplicationException; the
                        // first matching row that does not throw grants access.
                        Motor.Seguridad.Permiso(Fila["Objeto"].ToString(), Fila["Permiso"].ToString());
                        return;
                    }
                    catch (ApplicationException eEx)
                    {
                        eSinPermiso = eEx;
                    }
                }
            }
            if (eSinPermiso != null) throw eSinPermiso;
        }

        /// <summary>
        /// Stores the favorite under the current certificate user, so callers cannot add favorites
        /// for another user.
        /// </summary>
        public void AgregarFavorito(string MenuFavorito, string Url)
        {
            IDbCommand dcCmd;
            using (dcCmd = Motor.CrearCommand(cnBD))
            {
                dcCmd.CommandText = "insert into MenuFavorito_TH (Usuario,MenuFavorito ,Url)"
                + "values(" + Motor.CrearParam(dcCmd, "Usuario") + "," + Motor.CrearParam(dcCmd, "MenuFavorito") + "," + Motor.CrearParam(dcCmd, "Url") + ")";
                Motor.ValorParam(dcCmd, "Usuario", Motor.Certificado.Usuario);
                Motor.ValorParam(dcCmd, "MenuFavorito", MenuFavorito);
                Motor.ValorParam(dcCmd, "Url", Url);
                Motor.EjecutarNoQuery(dcCmd);
            }
        }

        /// <summary>
        /// Deletes every favorite of the current user with this name, so duplicate names are
        /// removed together.
        /// </summary>
        public void EliminarFavorito(string MenuFavorito)
        {
            IDbCommand dcCmd;
            using (dcCmd = Motor.CrearCommand(cnBD))
            {
                dcCmd.CommandText = "delete from MenuFavorito_TH  where Usuario=" + Motor.CrearParam(dcCmd, "Usuario") + " and MenuFavorito=" + Motor.CrearParam(dcCmd, "MenuFavorito");
                Motor.ValorParam(dcCmd, "Usuario", Motor.Certificado.Usuario);
                Motor.ValorParam(dcCmd, "MenuFavorito", MenuFavorito);
                Motor.EjecutarNoQuery(dcCmd);
            }
        }
        #endregion

        #region Propiedades
        public MenuWebDs.MenuDataTable MenuDataTable
        {
            get { return dsMenuWeb.Menu; }
        }

        public DataTable DataSource
        {
            // Looked up by name, giving the rows loaded by CargarDatos, CargarDatos2 or
            // CargarDatosMenu as an untyped DataTable.
            get { return dsMenuWeb.Tables["MenuWeb_TH"]; }
        }
        #endregion
    }
}
