using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Clase base de datos para el filtro personalizado del sistema
    /// </summary>
    public class FiltroEstandarBD : BaseBD
    {
        #region Variables

        /// <summary>
        /// Created in the constructor and attached to every command this class returns; the caller
        /// runs those commands on it.
        /// </summary>
        IDbConnection cnBD;

        #endregion

        #region Constructores

        /// <inheritdoc />
        /// <summary>
        /// Constructor base de datos filtro estandar, obliga el default constructor
        /// </summary>
        /// <param name="MotorBD"></param>
        public FiltroEstandarBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
        }
        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Cargar un select completo del filtro estandar
        /// </summary>
        /// <param name="IdControl">ID del filtro en la base de datos</param>
        /// <param name="sqlWhere">SQL del WHERE que se desea cargar</param>
        /// <param name="sqlOrder">SQL del ORDER BY que se desea cargar</param>
        /// <param name="CamposUsuario">Diccionario de CAMPO-ALIAS con los datos del usuario</param>
        /// <param name="CamposReservados">Diccionario de CAMPO-ALIAS con los datos reservados del sistema</param>
        /// <param name="Vista">Vista utilizada, se saca cortando la terminación "FLT" del id del control (campo USUARIOCONTROL)</param>
        /// <param name="FiltroManual">Nombre de la fila en la tabla FILTROCOLUMNA_TH. Ignora lo que vaya en IdControl</param>
        /// <param name="VistaManual">Nombre de la vista. Ignora lo que vaya en IdControl</param>
        /// <returns>Comando listo para poblar un datatable</returns>
        public IDbCommand CargarFiltro(string IdControl, string sqlWhere, string sqlOrder,
            out Dictionary<string, string> CamposUsuario, out Dictionary<string, string> CamposReservados, out string Vista,
            string FiltroManual, string VistaManual)
        {
            // Manual values are used only when non-empty. Calling Equals on a null FiltroManual or
            // VistaManual throws, so callers pass string.Empty to derive both from IdControl.
            string CodFiltro = !FiltroManual.Equals(string.Empty) ? FiltroManual : ObtenerFiltroColuma(IdControl);
            string iVista = !VistaManual.Equals(string.Empty) ? VistaManual : ObtenerVista(IdControl);
            Vista = iVista;

            // When no filter row exists, the columns default to "*" and the reserved fields
            // default to empty. The reserved list is uppercased whole, aliases included. CodFiltro
            // is inlined as a literal, so its quotes are doubled.
            string Columnas = Motor.LeerEscalar("COLUMNASGRUPO", "FILTROCOLUMNA_TH", "CODFILTRO = '" + CodFiltro.Replace("'", "''") + "'", "*").ToString();
            string CamposRes = Motor.LeerEscalar("CAMPOSRESERVADOS", "FILTROCOLUMNA_TH", "CODFILTRO = '" + CodFiltro.Replace("'", "''") + "'", string.Empty).ToString().ToUpper();

            CamposUsuario = new Dictionary<string, string>();
            CamposReservados = new Dictionary<string, string>();

            // Each entry is "COLUMN alias". Runs of spaces collapse to one, the first word is
            // uppercased as the column, and the rest keeps its leading space as the alias. For
            // example, "nombre   Nombre Completo" gives the key "NOMBRE" and the alias " Nombre
            // Completo". An entry with no space uses its own text as the alias. A repeated column
            // makes Dictionary.Add throw.
            string[] VecCampos = Columnas.Split(",".ToCharArray());
            Columnas = string.Empty;
            for (int i = 0; i < VecCampos.Length; i++)
            {
                string Campo = Regex.Replace(VecCampos[i].Trim(), "[ ]{2,}", " ");
                int Pos = Campo.IndexOf(" ");
                string Campo1 = Campo.Substring(0, Pos > 0 ? Pos : Campo.Length).ToUpper();
                string Campo2 = Campo.Substring(Pos > 0 ? Pos : 0, Pos > 0 ? Campo.Length - Pos : Campo.Length);
                // Only column names enter the SELECT list. Aliases never reach SQL and go back to
                // the caller in CamposUsuario.
                Columnas += Campo1 + (i < VecCampos.Length - 1 ? "," : string.Empty);
                CamposUsuario.Add(Campo1, Campo2);
            }

            // Reserved entries are emitted as "COLUMN HGF_alias". "CODIGO ID" becomes "CODIGO
            // HGF_ID", and "CODIGO" with no alias becomes "CODIGO HGF_CODIGO". A blank list skips
            // the block and adds nothing to the SELECT.
            string[] VecCamposReservados = CamposRes.Split(",".ToCharArray());
            if (!string.IsNullOrWhiteSpace(CamposRes))
            {
                CamposRes = string.Empty;
                for (int i = 0; i < VecCamposReservados.Length; i++)
                {
                    string Campo = Regex.Replace(VecCamposReservados[i].Trim(), "[ ]{2,}", " ");
                    int Pos = Campo.IndexOf(" ");
                    string Campo1 = Campo.Substring(0, Pos > 0 ? Pos : Campo.Length).ToUpper();
                    string Campo2 = "HGF_" + Campo.Substring(Pos + 1);
                    CamposRes += Campo1 + " " + Campo2 + (i < VecCamposReservados.Length - 1 ? "," : string.Empty);
                    CamposReservados.Add(Campo1, Campo2);
                }
            }

            IDbCommand dcWhere = Motor.CrearCommand(cnBD);
            // "WHERE 1 = 1" lets sqlWhere begin with " AND ...". Reserved fields come before the
            // user columns.
            dcWhere.CommandText = "SELECT "
                + (string.IsNullOrWhiteSpace(CamposRes) ? string.Empty : CamposRes + ", ")
                + Columnas
                + " FROM " + iVista
                + (!string.IsNullOrWhiteSpace(sqlWhere) ? " WHERE 1 = 1 " + sqlWhere : string.Empty)
                + (!string.IsNullOrWhiteSpace(sqlOrder) ? " ORDER BY " + sqlOrder : string.Empty);

            // Returned unexecuted, bound to cnBD.
            return dcWhere;
        }
        /// <summary>
        /// Cargar un select completo del filtro estandar a partir de un comand extraido de un 
        /// </summary>
        /// <param name="IdControl">ID del filtro en la base de datos</param>
        /// <param name="dcWhere">Comando con los parámetros que se quieren cargar</param>
        /// <param name="sqlOrder">SQL del ORDER BY que se desea cargar</param>
        /// <param name="CamposUsuario">Diccionario de CAMPO-ALIAS con los datos del usuario</param>
        /// <param name="CamposReservados">Diccionario de CAMPO-ALIAS con los datos reservados del sistema</param>
        /// <param name="Vista">Vista utilizada, se saca cortando la terminación "FLT" del id del control (campo USUARIOCONTROL)</param>
        /// <param name="FiltroManual">Nombre de la fila en la tabla FILTROCOLUMNA_TH. Ignora lo que vaya en IdControl</param>
        /// <param name="VistaManual">Nombre de la vista. Ignora lo que vaya en IdControl</param>
        /// <returns>Comando listo para poblar un datatable</returns>
        public IDbCommand CargarFiltroCommand(string IdControl, IDbCommand dcWhere, string sqlOrder,
            out Dictionary<string, string> CamposUsuario, out Dictionary<string, string> CamposReservados, out string Vista,
            string FiltroManual, string VistaManual)
        {
            string CodFiltro = !FiltroManual.Equals(string.Empty) ? FiltroManual : ObtenerFiltroColuma(IdControl);
            string iVista = !VistaManual.Equals(string.Empty) ? VistaManual : ObtenerVista(IdControl);
            Vista = iVista;

            string Columnas = Motor.LeerEscalar("COLUMNASGRUPO", "FILTROCOLUMNA_TH", "CODFILTRO = '" + CodFiltro.Replace("'", "''") + "'", "*").ToString();
            string CamposRes = Motor.LeerEscalar("CAMPOSRESERVADOS", "FILTROCOLUMNA_TH", "CODFILTRO = '" + CodFiltro.Replace("'", "''") + "'", string.Empty).ToString().ToUpper();

            CamposUsuario = new Dictionary<string, string>();
            CamposReservados = new Dictionary<string, string>();

            string[] VecCampos = Columnas.Split(",".ToCharArray());
            Columnas = string.Empty;
            for (int i = 0; i < VecCampos.Length; i++)
            {
                string Campo = Regex.Replace(VecCampos[i].Trim(), "[ ]{2,}", " ");
                int Pos = Campo.IndexOf(" ");
                string Campo1 = Campo.Substring(0, Pos > 0 ? Pos : Campo.Length).ToUpper();
                string Campo2 = Campo.Substring(Pos > 0 ? Pos : 0, Pos > 0 ? Campo.Length - Pos : Campo.Length);
                Columnas += Campo1 + (i < VecCampos.Length - 1 ? "," : string.Empty);
                CamposUsuario.Add(Campo1, Campo2);
            }

            string[] VecCamposReservados = CamposRes.Split(",".ToCharArray());
            if (!string.IsNullOrWhiteSpace(CamposRes))
            {
                CamposRes = string.Empty;
                for (int i = 0; i < VecCamposReservados.Length; i++)
                {
                    string Campo = Regex.Replace(VecCamposReservados[i].Trim(), "[ ]{2,}", " ");
                    int Pos = Campo.IndexOf(" ");
                    string Campo1 = Campo.Substring(0, Pos > 0 ? Pos : Campo.Length).ToUpper();
                    string Campo2 = "HGF_" + Campo.Substring(Pos + 1);
                    CamposRes += Campo1 + " " + Campo2 + (i < VecCamposReservados.Length - 1 ? "," : string.Empty);
                    CamposReservados.Add(Campo1, Campo2);
                }
            }

            // dcWhere holds only a condition fragment that starts with AND, plus its parameters.
            // An ORDER tail is cut only when a new sqlOrder replaces it; otherwise it stays at the
            // end of the rebuilt text.
            if (!string.IsNullOrWhiteSpace(sqlOrder))
            {
                int Pos = 0;
                if ((Pos = dcWhere.CommandText.ToUpper().IndexOf("ORDER")) >= 0)
                    dcWhere.CommandText = dcWhere.CommandText.Substring(0, Pos);
            }
            // The same command object is rewritten and returned, so its parameters carry over.
            // Passing an already rebuilt command again would wrap one SELECT inside another.
            dcWhere.CommandText = "SELECT "
                + (string.IsNullOrWhiteSpace(CamposRes) ? string.Empty : CamposRes + ", ")
                + Columnas
                + " FROM " + iVista
                + " WHERE 1 = 1 " + dcWhere.CommandText
                + (!string.IsNullOrWhiteSpace(sqlOrder) ? " ORDER BY " + sqlOrder : string.Empty);

            return dcWhere;
        }
        /// <summary>
        /// Cargar un IDbCommand a partir de unos parámetros
        /// </summary>
        /// <param name="Parametros">Diccionario de PARAMETRO-VALOR los parámetros que necesita el comando</param>
        /// <param name="CommandText">SQL del comando</param>
        /// <returns>Comando cargado</returns>
        public IDbCommand CargarCommandParametros(Dictionary<string, object> Parametros, string CommandText)
        {
            // The text must already contain each parameter placeholder. Values are bound in the
            // dictionary's enumeration order.
            IDbCommand dc = Motor.CrearCommand(cnBD);
            dc.CommandText = CommandText;
            foreach (KeyValuePair<string, object> Param in Parametros)
                Motor.CrearParam(dc, Param.Key, Param.Value);
            return dc;
        }
        /// <summary>
        /// Cargar un select completo del filtro estandar a partir de un FROM
        /// </summary>
        /// <param name="IdControl">ID del filtro en la base de datos</param>
        /// <param name="sqlFrom">SQL del FROM que se desea cargar</param>
        /// <param name="sqlOrder">SQL del ORDER BY que se desea cargar</param>
        /// <param name="CamposUsuario">Diccionario de CAMPO-ALIAS con los datos del usuario</param>
        /// <param name="CamposReservados">Diccionario de CAMPO-ALIAS con los datos reservados del sistema</param>
        /// <param name="Vista">Vista utilizada, se saca cortando la terminación "FLT" del id del control (campo USUARIOCONTROL)</param>
        /// <param name="FiltroManual">Nombre de la fila en la tabla FILTROCOLUMNA_TH. Ignora lo que vaya en IdControl</param>
        /// <param name="VistaManual">Nombre de la vista. Ignora lo que vaya en IdControl</param>
        /// <returns>Comando listo para poblar un datatable</returns>
        public IDbCommand CargarFiltroFrom(string IdControl, string sqlFrom, string sqlOrder,
            out Dictionary<string, string> CamposUsuario, out Dictionary<string, string> CamposReservados, out string Vista,
            string FiltroManual, string VistaManual)
        {
            string CodFiltro = !FiltroManual.Equals(string.Empty) ? FiltroManual : ObtenerFiltroColuma(IdControl);
            string iVista = !VistaManual.Equals(string.Empty) ? VistaManual : ObtenerVista(IdControl);
            Vista = iVista;

            string Columnas = Motor.LeerEscalar("COLUMNASGRUPO", "FILTROCOLUMNA_TH", "CODFILTRO = '" + CodFiltro.Replace("'", "''") + "'", "*").ToString();
            string CamposRes = Motor.LeerEscalar("CAMPOSRESERVADOS", "FILTROCOLUMNA_TH", "CODFILTRO = '" + CodFiltro.Replace("'", "''") + "'", string.Empty).ToString().ToUpper();

            CamposUsuario = new Dictionary<string, string>();
            CamposReservados = new Dictionary<string, string>();

            string[] VecCampos = Columnas.Split(",".ToCharArray());
            Columnas = string.Empty;
            for (int i = 0; i < VecCampos.Length; i++)
            {
                string Campo = Regex.Replace(VecCampos[i].Trim(), "[ ]{2,}", " ");
                int Pos = Campo.IndexOf(" ");
                string Campo1 = Campo.Substring(0, Pos > 0 ? Pos : Campo.Length).ToUpper();
                // Keys drop everything up to the first dot, while the SELECT keeps it. "V.NOMBRE
                // Nombre" selects "V.NOMBRE" and is keyed "NOMBRE".
                string Campo12 = Campo1;
                if (Campo12.Contains(".")) //trae el nombre de la vista quitarselo para que no muestre en los encabezados
                {
                    int PosPunto = Campo12.IndexOf(".");
                    Campo12 = Campo12.Substring(PosPunto + 1);
                }
                string Campo2 = Campo.Substring(Pos > 0 ? Pos : 0, Pos > 0 ? Campo.Length - Pos : Campo.Length);
                Columnas += Campo1 + (i < VecCampos.Length - 1 ? "," : string.Empty);
                CamposUsuario.Add(Campo12, Campo2);
            }

            string[] VecCamposReservados = CamposRes.Split(",".ToCharArray());
            if (!string.IsNullOrWhiteSpace(CamposRes))
            {
                CamposRes = string.Empty;
                for (int i = 0; i < VecCamposReservados.Length; i++)
                {
                    string Campo = Regex.Replace(VecCamposReservados[i].Trim(), "[ ]{2,}", " ");
                    int Pos = Campo.IndexOf(" ");
                    string Campo1 = Campo.Substring(0, Pos > 0 ? Pos : Campo.Length).ToUpper();
                    string Campo12 = Campo1;
                    if (Campo12.Contains(".")) // trae el nombre de la vista quitarselo para que no muestre en los encabezados
                    {
                        int PosPunto = Campo12.IndexOf(".");
                        Campo12 = Campo12.Substring(PosPunto + 1);
                    }

                    // The alias also loses its qualifier. "V.COD V.ID" is emitted as "V.COD
                    // HGF_ID", and "V.COD" alone as "V.COD HGF_COD". Both are keyed "COD".
                    string Campo2 = "HGF_" + Campo.Substring(Pos + 1);

                    if (Campo2.Contains(".")) //trae el nombre de la vista quitarselo para que no muestre en los encabezados
                    {
                        Campo2 = Campo2.Replace("HGF_", string.Empty);
                        int PosPunto = Campo2.IndexOf(".");
                        Campo2 = "HGF_" + Campo2.Substring(PosPunto + 1);
                    }

                    CamposRes += Campo1 + " " + Campo2 + (i < VecCamposReservados.Length - 1 ? "," : string.Empty);
                    CamposReservados.Add(Campo12, Campo2);
                }
            }

            IDbCommand dcWhere = Motor.CrearCommand(cnBD);
            // No WHERE is added here; any filtering has to be written inside sqlFrom.
            dcWhere.CommandText = "SELECT "
                + (string.IsNullOrWhiteSpace(CamposRes) ? string.Empty : CamposRes + ", ")
                + Columnas
                + " FROM " + sqlFrom
                + (!string.IsNullOrWhiteSpace(sqlOrder) ? " ORDER BY " + sqlOrder : string.Empty);

            return dcWhere;
        }
        #endregion

        #region Metodos Privados

        /// <summary>
        /// Obtiene el nombre del filtro a partir del control donde se contruyó dicho filtro
        /// </summary>
        /// <param name="IdControl"></param>
        /// <returns></returns>
        private string ObtenerFiltroColuma(string IdControl)
        {
            // Keeps only the segment after the first '/' and ignores any later ones. Names ending
            // in UC but not FLTUC get FLTUC, so "HG/EmpleadoUC" gives "EMPLEADOFLTUC" and
            // "PersonaFLTUC" stays as it is.
            string CodFiltro = string.Empty;
            //Eliminar primero la carpeta
            if (IdControl.Contains("/")) //eliminar la ruta de la carpeta
                CodFiltro = IdControl.Split('/')[1].ToUpper();
            else
                CodFiltro = IdControl;

            if (!CodFiltro.ToUpper().EndsWith("FLTUC") && CodFiltro.ToUpper().EndsWith("UC"))
            {
                CodFiltro = CodFiltro.Substring(0, CodFiltro.Length - 2) + "FLTUC";
            }
            return CodFiltro.ToUpper();
        }
        /// <summary>
        /// Obtiene el nombre de la vista a partir de la ruta y el control que se esta usando
        /// </summary>
        /// <param name="IdControl">la ruta del control incluido el nombre del control</param>
        /// <returns></returns>
        public string ObtenerVista(string IdControl)
        {
            // "PP/EmpleadoFLTUC" gives "EMPLEADO_VUPP", and "EmpleadoUC" with no folder gives
            // "EMPLEADO_VUHG". Suffixes are tested from longest to shortest. A name without any of
            // them leaves NomVista empty, giving just "_VU" plus the level.
            string NomVista = string.Empty;
            string Nivel = ""; //Nivel sera HG por defecto
            string Control = ""; //Donde realmente esta el nombre del control

            //Eliminar la carpeta y posteriormente el nivel si lo trae.
            if (IdControl.Contains("/"))
            {
                Nivel = IdControl.Split('/')[0];
                Control = IdControl.Split('/')[1];
            }
            else
            {
                Nivel = "HG";
                Control = IdControl;
            }

            if (Control.ToUpper().EndsWith("FLTUC"))
                NomVista = Control.Substring(0, Control.Length - 5);
            else if (Control.ToUpper().EndsWith("FLUC"))
                NomVista = Control.Substring(0, Control.Length - 4);
            else if (Control.ToUpper().EndsWith("UC"))
                NomVista = Control.Substring(0, Control.Length - 2);

            // Stripped names of 26 or more characters are cut to their first 24, since the
            // stripped name is a prefix of Control. A 25-character name is kept whole.
            if (NomVista.Length > 25)
                NomVista = Control.Substring(0, 24);

            NomVista = NomVista + "_vu" + Nivel;
            return NomVista.ToUpper();
        }

        #endregion
    }
}
