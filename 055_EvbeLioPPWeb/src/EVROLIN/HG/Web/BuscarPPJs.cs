/*
 * Builds lookup strings for payroll and employee-service data by delegating every request to
 * BuscarJs and returning its result unchanged. Each public method fixes which source is searched
 * and which BuscarJs entry point handles it: BuscarIl, BuscarConPostBackIl, or the cascading pair
 * BuscarEnCascadaCombo1/BuscarEnCascadaCombo2. Most methods pass the caller's condition and the
 * two target identifiers straight through. A few hard-code the condition instead. No state is kept
 * between calls, so the methods can be called in any order. The only local logic is
 * FiltrarListaCodigos, which rebuilds a comma-separated list before it is put into an in (...)
 * condition.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace EVROLIN.HG.Web
{
    /// <summary>
    /// Every method is static and the constructor is empty, so an instance carries nothing; callers
    /// use the class name directly.
    /// </summary>
    public class BuscarPPJs
    {
        /*INICIO TABLAS DE PROCESO DE PAGOS DE NOMINA*/
        #region TABLAS DE PROCESO DE PAGOS DE NOMINA
        #region TPPIL

        public BuscarPPJs()
        {

        }

        /// <summary>
        /// Short keys such as "PPBanco" go to BuscarJs.BuscarIl with the second and third arguments
        /// left empty. The methods further down instead pass a source name plus two explicit field
        /// names in those positions.
        /// </summary>
        public static String BuscarBanco_THIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPBanco", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarPerfilAtributo_TEOIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            // Reuses the same pass-through shape as the bank lookup; only the key differs, so
            // adding a new lookup of this kind means copying one line and changing the key.
            return BuscarJs.BuscarIl("PPAtributo", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarPerfilAtributoPorEmpleado_TEOIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPAtributoPorEmpleado", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarProfesion_TPPIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPProfesion", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarEtnia_TPPIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPEtnia", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarPaisNacionalidad_TPPIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPPais", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarFondosTerceros_TClIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPTercero", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarConceptoIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPConcepto", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarCargoEmpresa_TPPIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPCargoEmpresa", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        // Función para dar PostBack a la función buscar y seleccionar cargo empresa
        public static String BuscarCargoEmpresaConPostBackIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            // Same key as BuscarCargoEmpresa_TPPIl but routed through BuscarConPostBackIl, so the
            // two methods differ only in which BuscarJs entry point builds the result.
            return BuscarJs.BuscarConPostBackIl("PPCargoEmpresa", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarCentroCosto_TPPIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPCentroCosto", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// The caller's Condicion is not forwarded here; the condition is built solely from
        /// codSucursal, and the lookup still targets the "PPCentroCosto" key.
        /// </summary>
        public static String BuscarCentroCostoEsqFrecSuc_TPPIl(string Condicion, String ObjCodigo, String ObjDescripcion, String codSucursal)
        {
            String sFiltro = String.Empty;
            // Example: codSucursal "3, 7,abc,'B1'" becomes " codsucursal in (3,7,'B1')", because
            // "abc" fails the pattern in FiltrarListaCodigos. A null or empty codSucursal produces
            // " codsucursal in ()".
            sFiltro += " codsucursal in (" + FiltrarListaCodigos(codSucursal) + ")";
            return BuscarJs.BuscarIl("PPCentroCosto", "", "", sFiltro, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Returns String.Empty for null or empty input; otherwise splits on commas, trims each
        /// piece, keeps only the pieces that match the pattern, and rejoins them with commas
        /// without spaces.
        /// </summary>
        private static String FiltrarListaCodigos(String lista)
        {
            if (String.IsNullOrEmpty(lista)) return String.Empty;
            // An entry survives only if it is an optionally negative run of digits or a
            // single-quoted text containing no inner quote; "-12" and "'x'" pass, while "1.5",
            // "'a'b'" and empty pieces from ",," are dropped. Order and duplicates are kept, and
            // in .NET \d also accepts non-ASCII Unicode digits.
            return String.Join(",", lista.Split(',').Select(s => s.Trim()).Where(s => Regex.IsMatch(s, @"^(-?\d+|'[^']*')$")));
        }

        public static String BuscarDependencia_TEOIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPDependencia", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarTrasladoMasivoIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPTrasladoMasivo", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarTrasladoMasivoPostBackIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("PPTrasladoMasivo", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarFormularioIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPFormulario", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarVinculacionIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPVinculacion", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarDependencia_TEOConPostBackIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            // Uses the key "PPDependenciaPorTrasladoMasivo", not the "PPDependencia" key of
            // BuscarDependencia_TEOIl, even though both names suggest the same data.
            return BuscarJs.BuscarConPostBackIl("PPDependenciaPorTrasladoMasivo", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarVinculacionNovedad(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            // From here on, some lookups name their source and two fields explicitly instead of
            // using a short key; the strings are passed exactly as written, case included.
            return BuscarJs.BuscarIl("VINCULACIONNOVEDAD_TPP", "CODVINCULACIONNOVEDAD", "VINCULACIONNOVEDAD", Condicion, ObjCodigo, ObjDescripcion);
        }

        //********** Proceso Depuracion Empleado Responsable por Dependencia **********
        public static String BuscarDepuracionDependenciaResponsable(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            // Selects from DEPURACIONEMPLEADO_VPP with CODEMPLEADO and EMPLEADO as the two field
            // names, forwarding the caller's condition unchanged.
            return BuscarJs.BuscarIl("DEPURACIONEMPLEADO_VPP", "CODEMPLEADO", "EMPLEADO", Condicion, ObjCodigo, ObjDescripcion);

        }

        //********** Empleado Responsable Depuración **********
        public static String BuscarDependenciasPorResponsable(String Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("DEPURACIONDEPENDENCIASEL_VPP", "CodDependencia", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
        }

        //********** Proceso Depuracion Dependencias **********
        public static String ProcesoDepuracionBuscarDependencias(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("DEPURACIONDEPENDENCIAS_VPP", "CodDependencia", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String ProcesoDepuracionBuscarProcesos(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            // The depuration lookups from here on go through BuscarConPostBackIl, while the three
            // just above use plain BuscarIl.
            return BuscarJs.BuscarConPostBackIl("PPDepuracionProceso", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String ProcesoDepuracionBuscarDependenciasPorCodDependencia(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            // This method and ProcesoDepuracionBuscarDependenciasPorCodAlterno share the source
            // DEPURACIONDEPENDENCIAS_VPP. They differ only in passing CodDependencia or CodAlterno
            // as the first field name, so the same rows can be searched by either code.
            return BuscarJs.BuscarConPostBackIl("DEPURACIONDEPENDENCIAS_VPP", "CodDependencia", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String ProcesoDepuracionBuscarDependenciasPorCodAlterno(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("DEPURACIONDEPENDENCIAS_VPP", "CodAlterno", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
        }

        //********** Empleado Responsable Depuración **********
        public static String ProcesoDepuracionELBuscarProcesos(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("DEPURACIONPROCESOSEL_VPP", "CodDepuracionProceso", "DepuracionProceso", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String ProcesoDepuracionELBuscarDependenciasPorCodDependencia(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            // The EL methods mirror the three preceding ones, switching the sources to the
            // ...EL_VPP names while keeping the CodDependencia/CodAlterno split.
            return BuscarJs.BuscarConPostBackIl("DEPURACIONDEPENDENCIASEL_VPP", "CodDependencia", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String ProcesoDepuracionELBuscarDependenciasPorCodAlterno(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("DEPURACIONDEPENDENCIASEL_VPP", "CodAlterno", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarConceptoConPostBackIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("PPConcepto", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }
        #endregion TPPIL

        #region THGIL
        /// <summary>
        /// This four-argument overload points to the "HGDependencia" key, whereas the
        /// three-argument BuscarDependencia_TEOIl above uses "PPDependencia". The C# compiler picks
        /// between them by argument count, so adding or dropping the last argument silently changes
        /// which source is searched.
        /// </summary>
        public static String BuscarDependencia_TEOIl(string Condicion, String ObjCodigo, String ObjDescripcion, String sFiltro)
        {
            return BuscarJs.BuscarIl("HGDependencia", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarDependencia_TEOConPostBackIl(string Condicion, String ObjCodigo, String ObjDescripcion, String sFiltro)
        {
            // Pairs with the overload above in the same way: four arguments select "HGDependencia"
            // through BuscarConPostBackIl, three select "PPDependenciaPorTrasladoMasivo".
            return BuscarJs.BuscarConPostBackIl("HGDependencia", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }
        #endregion THGIL

        #region TH_THIL
        public static String BuscarCiudadIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            // Despite the plain Il suffix, this city lookup is routed through BuscarConPostBackIl
            // rather than BuscarIl.
            return BuscarJs.BuscarConPostBackIl("PPCiudad", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }
        #endregion TH_THIL

        #region AHIL

        public static String BuscarUsuarioIl(string Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("AHUsuario", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        #endregion AHIL
        #endregion

        #region TABLAS DE SERVICIOS DEL EMPLEADO
        #region TIL
        public static String BuscarDepartamento(string ObjCodigo, String ObjDescripcion)
        {
            // No condition parameter exists here; the condition is fixed to "CODPAIS = -1" and
            // passed as the filter for DEPARTAMENTO_TH.
            String con = "CODPAIS = -1";
            return BuscarJs.BuscarIl("DEPARTAMENTO_TH", "CODDEPARTAMENTO", "DEPARTAMENTO", con, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarCiudad(string ObjCodigo, String ObjDescripcion)
        {
            // Likewise fixed, with "CODDEPARTAMENTO = -1" as the condition for CIUDAD_TH.
            String con = "CODDEPARTAMENTO = -1";
            return BuscarJs.BuscarIl("CIUDAD_TH", "CODCIUDAD", "CIUDAD", con, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarCiudadExt(string ObjCodigo, String ObjDescripcion)
        {
            // Passes an empty condition, and CIUDADEXT rather than CIUDAD as the description
            // field; BuscarCiudadColombiaExt differs only in its source name.
            return BuscarJs.BuscarIl("CIUDAD_VPP", "CODCIUDAD", "CIUDADEXT", "", ObjCodigo, ObjDescripcion);
        }

        public static String BuscarCiudadColombiaExt(string ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CIUDADCOLOMBIA_VPP", "CODCIUDAD", "CIUDADEXT", "", ObjCodigo, ObjDescripcion);
        }

        public static String BuscarAfiliado(string ObjCodigo, String ObjDescripcion, string objCondicion)
        {

            // Argument order differs from the earlier methods: the condition comes third here but
            // is still forwarded into BuscarIl's fourth position.
            return BuscarJs.BuscarIl("AFILIADO_VFM", "NUMERODOCUMENTO", "NOMBRECOMPLETO", objCondicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarJuzgado(string ObjCodigo, String ObjDescripcion, string objCondicion)
        {
            return BuscarJs.BuscarIl("TERCEROS_TCL", "CODTERCERO", "TERCERO", objCondicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarCertificadoras(string ObjCodigo, String ObjDescripcion)
        {
            // First half of a cascading pair: BuscarEnCascadaCombo1 receives an empty condition
            // and no parent field.
            return BuscarJs.BuscarEnCascadaCombo1("CETILCERTIFICADORAS_TPP", "NITCERTIFICADORA", "NOMBRE", "", ObjCodigo, ObjDescripcion);
        }

        public static String BuscarEmpleadores(string objCodigo, String objDescripcion, string objCondicion, string idCampoPadre)
        {
            // Second half of the cascade: the extra idCampoPadre goes to BuscarEnCascadaCombo2 as
            // its last argument, alongside the caller's condition.
            return BuscarJs.BuscarEnCascadaCombo2("CETILEMPLEADORES_TPP", "NITEMPLEADOR", "NOMBRE", objCondicion, objCodigo, objDescripcion, idCampoPadre);
        }

        public static String BuscarPosicion(string ObjCodigo, String ObjDescripcion)
        {
            // Hard-codes the condition ESTADO='VACANTE' and ignores any caller condition, then
            // routes through the postback variant.
            return BuscarJs.BuscarConPostBackIl("POSICIONCONTRATACION_TEO", "CODPOSICION", "POSICION", "ESTADO='VACANTE'", ObjCodigo, ObjDescripcion);
        }

        public static String BuscarDependenciaReporteNovedadMuni(String Condicion,String ObjCodigo, String ObjDescripcion)
        {
            // The remaining methods share one shape: the caller's Condicion comes first and is
            // forwarded with a source name and explicit code and description field names to
            // BuscarIl.
            return BuscarJs.BuscarIl("DEPENDENCIAMUNRENO_VPP", "CODDEPENDENCIAMUNICIPIO", "DEPENDENCIAMUNICIPIO", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarDependenciaReporteNovedadInst(String Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("DEPENDENCIAINSRENO_VPP", "CODDEPENDENCIAINSTITUCION", "DEPENDENCIAINSTITUCION", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarEmpleadoReporteNovedadSupervisor(String Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("EMPLEADOVINDETRENO_VPP", "CodEmpleado", "Empleado", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarHorarioNormativo(String Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarJs.BuscarIl("HORARIONORMATIVO_TPP", "CODHORARIONORMATIVO", "HORARIONORMATIVO", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static String BuscarJornadaLaboral(String Condicion, String ObjCodigo, String ObjDescripcion)
        {
            // Same pass-through as BuscarHorarioNormativo, changing only the source and field
            // names to the JORNADALABORAL set.
            return BuscarJs.BuscarIl("JORNADALABORAL_TPP", "CODJORNADALABORAL", "JORNADALABORAL", Condicion, ObjCodigo, ObjDescripcion);
        }

        #endregion TIL

        #region TH_TIL
        #endregion TH_TIL
        #endregion
    }
}
