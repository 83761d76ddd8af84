/*
 * Maps each business lookup onto a shared search helper by fixing a table key, a code column and a
 * description column, and returns the string that pages attach to a client event, as
 * SubProgramaFltUC does for a button's onclick. Callers pass a filter condition and the client IDs
 * of the code and description text boxes. Every method forwards either to BuscarJs.BuscarIl or to
 * BuscarJs.BuscarConPostBackIl. The class keeps no state.
 */
using EVROLIN.HG.Web;

namespace EvbeLio.BS.Web
{
    public class BuscarBSJs
    {
        public BuscarBSJs()
        {
        }

        /// <summary>
        /// Forwards all six arguments unchanged. Several wrappers below go through this method
        /// rather than calling BuscarJs directly, so they all reach the post-back variant.
        /// </summary>
        public static string BuscarConPostBackIl(string Tabla, string Codigo, string Descripcion, string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl(Tabla, Codigo, Descripcion, Condicion, ObjCodigo, ObjDescripcion);
        }

        #region VIPP

        public static string BuscarFamiliarParentesco_VIPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // FamiliarParentesco_VIPP is searched by NumDocumento, with Nombre shown as the
            // description.
            return BuscarConPostBackIl("FamiliarParentesco_VIPP", "NumDocumento", "Nombre", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarEmpleado_VIPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("Empleado_VIPP", "CodEmpleado", "Empleado", Condicion, ObjCodigo, ObjDescripcion);
        }

        #endregion 

        #region PGI

        #region TBS

        public static string Buscar_ActividadTBSIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Actividad_TBS uses the variant without post-back. Its description column is
            // DescActividad, unlike Actividad_VIBS below, which uses Actividad.
            return BuscarJs.BuscarIl("Actividad_TBS", "CodActividad", "DescActividad", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarCursoCapacitacion_TBSIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Reads the CursoCapacitacion_VIBS table although the method name ends in TBS. It
            // calls BuscarJs directly instead of the local forwarder, which gives the same result.
            return BuscarJs.BuscarConPostBackIl("CursoCapacitacion_VIBS", "CodCursoCapacitacion", "CursoCapacitacion", Condicion, ObjCodigo, ObjDescripcion);
        }
        
        public static string BuscarEquipo_TBSIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("Equipo_TBS", "CodEquipo", "Equipo", Condicion, ObjCodigo, ObjDescripcion);
        }

        #endregion

        #region TBS_TBE
        public static string BuscarProgramaFormal_TBSIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // SubProgramaFltUC attaches this to its program lookup button with an empty condition.
            return BuscarJs.BuscarIl("Programa_TBS", "CodPrograma", "Programa", Condicion, ObjCodigo, ObjDescripcion);
        }
        #endregion
        #region VIBS

        public static string BuscarActividad_VIBSIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("Actividad_VIBS", "CodActividad", "Actividad", Condicion, ObjCodigo, ObjDescripcion);
        }

        #endregion

        public static string BuscarArchivoNecesidadesConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("ArchivoNecesidadesDocentes_TBS", "CodArchivo", "Nombre", Condicion, ObjCodigo, ObjDescripcion);
        }

        #endregion PGI

        #region ProgramaRequerimiento
        /// <summary>
        /// Passes empty code and description column names and an empty condition, so the Condicion
        /// argument is ignored. Only the table key BSEmpleado and the two client IDs reach the
        /// helper.
        /// </summary>
        public static string BuscarEmpleado_VIPPIlConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("BSEmpleado", "", "", "", ObjCodigo, ObjDescripcion);
        }
        /// <summary>
        /// Follows the same pattern as the employee variant above: only BSFamiliarParentesco and
        /// the client IDs are forwarded.
        /// </summary>
        public static string BuscarFamiliarParentesco_VIPPIlConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("BSFamiliarParentesco", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarSubPrograma_TBSIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // The fully qualified EVROLIN.HG.Web.BuscarJs resolves to the same helper as the
            // imported BuscarJs name used elsewhere.
            return EVROLIN.HG.Web.BuscarJs.BuscarIl("SubPrograma_TBS", "CodSubPrograma", "SubPrograma", Condicion, ObjCodigo, ObjDescripcion);
        }

        #endregion
    }
}
