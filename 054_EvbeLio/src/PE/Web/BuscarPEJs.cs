/*
 * Builds lookup definitions for the PE screens: each public method fixes a table or join
 * expression, a value column, a display column and a SQL filter, then passes them with the
 * caller's two object identifiers to EVROLIN.HG.Web.BuscarJs.BuscarIl or BuscarConPostBackIl and
 * returns that call's string unchanged. The methods are static and keep no state, so they can be
 * called in any order. Only the two FamiliarPrestacion_VIPP lookups put caller data into the
 * filter, and they send it through ValorFiltro first so it becomes a numeric or quoted SQL
 * literal. The Empleado_VIPP lookup instead reads a configuration value through the Motor it
 * receives and embeds it in an EXISTS subquery.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace EvbeLio.PE.Web
{
    public class BuscarPEJs
    {
        /// <summary>
        /// Turns a raw value into a SQL literal for a filter. Text that parses as a decimal under
        /// NumberStyles.Number and the invariant culture is written back unquoted in invariant
        /// form, so " 42 " becomes 42 and "1,000" becomes 1000. Anything else is wrapped in single
        /// quotes with each inner quote doubled, so O'Neil becomes 'O''Neil'. Null is treated as
        /// empty and gives ''.
        /// </summary>
        private static String ValorFiltro(string valor)
        {
            decimal numero;
            // Decimal keeps the scale it was parsed with, so 12.50 comes back as 12.50, not 12.5.
            if (decimal.TryParse(valor, NumberStyles.Number, CultureInfo.InvariantCulture, out numero))
                return numero.ToString(CultureInfo.InvariantCulture);
            return "'" + (valor ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Filters FamiliarPrestacion_VIPP to one employee code, with numdocumento as value and
        /// nombrecompleto as text. An employee code of 25 yields the filter codempleado = 25, while
        /// a non-numeric code is compared as a quoted string.
        /// </summary>
        public static String BuscarFamiliarIl(EVROLIN.HG.BD.Motor motor, string codEmpleado, string objCodigo, string objDescripcion)
        {
            //la tabla y los campos que se carguen deben pertenecer a la misma base de datos
            String tableName = "FamiliarPrestacion_VIPP";
            String listValueField = "numdocumento";
            String listDisplayField = "nombrecompleto";
            String filtros = "codempleado = " + ValorFiltro(codEmpleado);

            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }

        /// <summary>
        /// Same source and filter as BuscarFamiliarIl, but it shows the descripcion column and goes
        /// through BuscarConPostBackIl instead of BuscarIl.
        /// </summary>
        public static String BuscarFamiliarConPostBackIl(EVROLIN.HG.BD.Motor motor, string codEmpleado, string objCodigo, string objDescripcion)
        {
            String tableName = "FamiliarPrestacion_VIPP";
            String listValueField = "numdocumento";
            String listDisplayField = "descripcion";
            String filtros = "codempleado = " + ValorFiltro(codEmpleado);

            return EVROLIN.HG.Web.BuscarJs.BuscarConPostBackIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }


        /// <summary>
        /// Lookup over Empleado_TPP with an empty filter, sent through the postback variant; it
        /// takes no Motor because nothing here reads configuration.
        /// </summary>
        public static String BuscarEmpleadoVinculacionIl(string objCodigo, string objDescripcion)
        {
            String tableName = "Empleado_TPP";
            String listValueField = "NumDoc";
            String listDisplayField = "Nombre";
            String filtros = string.Empty;

            return EVROLIN.HG.Web.BuscarJs.BuscarConPostBackIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }

        /// <summary>
        /// Keeps an employee when one of their VinculacionDet_TPP rows has a start date equal to
        /// the latest start date among their rows whose scheme belongs to the configured group. The
        /// group code comes from motor.LeerConfiguracion(117, "5") and goes through
        /// Convert.ToDecimal, so a non-numeric setting throws FormatException before the filter is
        /// built.
        /// </summary>
        public static String BuscarEmpleadoDocenteIl(EVROLIN.HG.BD.Motor motor, string objCodigo, string objDescripcion)
        {
            // Obtener el código de grupo Docente desde Configuracion
            Decimal codGrupoDocente = Convert.ToDecimal(motor.LeerConfiguracion(117, "5"));
            // Construir el filtro SQL
            string filtroDocente = "EXISTS ( " +
                                   "SELECT 1 FROM VinculacionDet_TPP vd " +
                                   "WHERE vd.codempleado = e.codempleado " +
                                   "AND vd.fechaini = ( " +
                                   " SELECT MAX(vd2.fechaini) " +
                                   "FROM VinculacionDet_TPP vd2 " +
                                   "INNER JOIN EsquemaGrupoDet_TCL eg ON vd2.codesquema = eg.codesquema " +
                                   " WHERE vd2.codempleado = vd.codempleado " +
                                   "AND eg.codesquemagrupo = " + codGrupoDocente.ToString() + ")" +
                                   ")";

            // The alias e is part of the table text because the filter refers to e.codempleado.
            // Changing or dropping it breaks the subquery's correlation, and the value and display
            // fields use the same alias.
            String tableName = "Empleado_VIPP e";
            String listValueField = "e.CodEmpleado";
            String listDisplayField = "e.Empleado";

            return EVROLIN.HG.Web.BuscarJs.BuscarConPostBackIl(tableName, listValueField, listDisplayField, filtroDocente, objCodigo, objDescripcion);
        }

        /// <summary>
        /// An empty filter string is passed, with CodFactor as value and Factor as text over
        /// Factor_TPE.
        /// </summary>
        public static String BuscarFactorIl(string ObjCodigo, string ObjDescripcion)
        {
            String tableName = "Factor_TPE";
            String listValueField = "CodFactor";
            String listDisplayField = "Factor";
            String filtros = string.Empty;


            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Same shape as BuscarFactorIl, but over FACTOR_TFM with upper-case column names.
        /// </summary>
        public static String BuscarFactorFMIl(string ObjCodigo, string ObjDescripcion)
        {
            String tableName = "FACTOR_TFM";
            String listValueField = "CODFACTOR";
            String listDisplayField = "FACTOR";
            String filtros = string.Empty;


            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarConceptoIl(string ObjCodigo, string ObjDescripcion)
        {
            String tableName = "Concepto_TCL";
            String listValueField = "CodConcepto";
            String listDisplayField = "Concepto";
            String filtros = string.Empty;


            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarEmpresaDirectorioIl(string ObjCodigo, string ObjDescripcion)
        {
            String tableName = "EmpresaDirectorio_TH";
            String listValueField = "CodEmpresa";
            String listDisplayField = "Empresa";
            String filtros = string.Empty;


            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// DISTINCT travels inside the value-field text rather than as a separate argument. The
        /// filter drops rows whose SOLICITANTE is the literal '*'.
        /// </summary>
        public static String BuscarSolicitante(string objCodigo, string objDescripcion)
        {
            String tableName = "PRESTACIONECONOMICA_TPE";
            String listValueField = "DISTINCT CODSOLICITANTE";
            String listDisplayField = "SOLICITANTE";
            String filtros = "SOLICITANTE <> '*'";

            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }

        /// <summary>
        /// Same columns as BuscarSolicitante over PRESTACIONSOLICITANTE_VPE, with an empty filter
        /// in place of the '*' exclusion.
        /// </summary>
        public static String BuscarPrestacionSolicitante(string objCodigo, string objDescripcion)
        {
            String tableName = "PRESTACIONSOLICITANTE_VPE";
            String listValueField = "DISTINCT CODSOLICITANTE";
            String listDisplayField = "SOLICITANTE";
            String filtros = "";

            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }

        /// <summary>
        /// The table argument is a join, so both columns are qualified: CODEMPLEADO exists on both
        /// sides, and an unqualified name would be ambiguous. DISTINCT on PE.CODEMPLEADO collapses
        /// an employee who appears in several PRESTACIONECONOMICA_TPE rows.
        /// </summary>
        public static String BuscarEmpleadoPE(string objCodigo, string objDescripcion)
        {
            String tableName = "PRESTACIONECONOMICA_TPE PE INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = PE.CODEMPLEADO";
            String listValueField = "DISTINCT PE.CODEMPLEADO";
            String listDisplayField = "E.EMPLEADO";
            String filtros = string.Empty;

            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }

        /// <summary>
        /// Same join pattern as BuscarEmpleadoPE, driven by PRESTACIONINFO_TPE.
        /// </summary>
        public static String BuscarEmpleadoInfoPE(string objCodigo, string objDescripcion)
        {
            String tableName = "PRESTACIONINFO_TPE PE INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = PE.CODEMPLEADO";
            String listValueField = "DISTINCT PE.CODEMPLEADO";
            String listDisplayField = "E.EMPLEADO";
            String filtros = string.Empty;

            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }

        public static String BuscarTerceroFM(string objCodigo, string objDescripcion)
        {
            String tableName = "TERCEROS_TFM";
            String listValueField = "DISTINCT CODTERCERO";
            String listDisplayField = "TERCERO";
            String filtros = string.Empty;

            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }

        public static String BuscarCiudadExt(string ObjCodigo, string ObjDescripcion)
        {
            String tableName = "CIUDAD_VPP";
            String listValueField = "CODCIUDAD";
            String listDisplayField = "CIUDADEXT";
            String filtros = "";


            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Postback lookup over USUARIO_TH under alias u, with an empty filter.
        /// </summary>
        public static String BuscarUsuarioTh(EVROLIN.HG.BD.Motor motor, string objCodigo, string objDescripcion)
        {
            String tableName = "USUARIO_TH u";
            String listValueField = "u.USUARIO";
            String listDisplayField = "u.DESCRIPCIONUSUARIO";
            String filtros = string.Empty;

            return EVROLIN.HG.Web.BuscarJs.BuscarConPostBackIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);

        }

        public static String BuscarAfiliado(string objCodigo, string objDescripcion)
        {
            String tableName = "AFILIADO_VFM";
            String listValueField = "CODAFILIADO";
            String listDisplayField = "DOCUMENTOYNOMBRE";
            String filtros = string.Empty;


            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }

        /// <summary>
        /// Same columns as BuscarCiudadExt, read from CIUDADCOLOMBIA_VPP.
        /// </summary>
        public static String BuscarCiudadColombiaExt(string objCodigo, string objDescripcion)
        {
            String tableName = "CIUDADCOLOMBIA_VPP";
            String listValueField = "CODCIUDAD";
            String listDisplayField = "CIUDADEXT";
            String filtros = string.Empty;


            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }

        public static String BuscarPrestacionFactor(string objCodigo, string objDescripcion)
        {
            String tableName = "PRESTACIONFACTOR_TPE";
            String listValueField = "CODFACTOR";
            String listDisplayField = "FACTOR";
            String filtros = string.Empty;


            return EVROLIN.HG.Web.BuscarJs.BuscarIl(tableName, listValueField, listDisplayField, filtros, objCodigo, objDescripcion);
        }
    }
}
