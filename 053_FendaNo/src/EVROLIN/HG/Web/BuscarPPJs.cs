/*
 * Static search helpers that each forward to BuscarJs and return its string unchanged. Each method
 * fixes a source name and, in some cases, two field names or a condition, then passes the caller's
 * condition, ObjCodigo and ObjDescripcion through. Most methods call BuscarIl, some call
 * BuscarConPostBackIl, and two call the cascade-combo helpers. The class holds no state, so the
 * methods can be called in any order.
 */
namespace EVROLIN.HG.Web
{
	public class BuscarPPJs
	{
		/// <summary>
		/// Every call whose source name starts with "PP" passes empty strings as the second and
		/// third arguments, as here; Condicion reaches BuscarIl as given.
		/// </summary>
		public static string BuscarBanco_THIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{

			return BuscarJs.BuscarIl("PPBanco", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}



		public static string BuscarPerfilAtributo_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPAtributo", "", "", Condicion, ObjCodigo, ObjDescripcion);


		}

		/// <summary>
		/// Differs from BuscarPerfilAtributo_TEOIl only in the source name PPAtributoPorEmpleado.
		/// </summary>
		public static string BuscarPerfilAtributoPorEmpleado_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPAtributoPorEmpleado", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}



		public static string BuscarProfesion_TPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPProfesion", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarEtnia_TPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPEtnia", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarPaisNacionalidad_TPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPPais", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarFondosTerceros_TClIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPTercero", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarConceptoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPConcepto", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarCargoEmpresa_TPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPCargoEmpresa", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}
		

		/// <summary>
		/// Same source as BuscarCargoEmpresa_TPPIl, but built by BuscarConPostBackIl. Switching a
		/// caller between the two changes only which BuscarJs method is used.
		/// </summary>
		public static string BuscarCargoEmpresaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarConPostBackIl("PPCargoEmpresa", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}



		public static string BuscarCentroCosto_TPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPCentroCosto", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		/// <summary>
		/// The four-argument overload further down passes HGDependencia instead of PPDependencia,
		/// so adding a fourth argument at a call site changes the source searched.
		/// </summary>
		public static string BuscarDependencia_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPDependencia", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarTrasladoMasivoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPTrasladoMasivo", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		/// <summary>
		/// Post-back counterpart of BuscarTrasladoMasivoIl with the same PPTrasladoMasivo source.
		/// </summary>
		public static string BuscarTrasladoMasivoPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarConPostBackIl("PPTrasladoMasivo", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarFormularioIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPFormulario", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarVinculacionIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("PPVinculacion", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}


		/// <summary>
		/// Despite its name, this passes PPDependenciaPorTrasladoMasivo rather than PPDependencia.
		/// The four-argument overload with the same name uses HGDependencia.
		/// </summary>
		public static string BuscarDependencia_TEOConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarConPostBackIl("PPDependenciaPorTrasladoMasivo", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		/// <summary>
		/// Unlike the PP sources above, this call names both fields explicitly:
		/// CODVINCULACIONNOVEDAD as the second argument and VINCULACIONNOVEDAD as the third.
		/// </summary>
		public static string BuscarVinculacionNovedad(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("VINCULACIONNOVEDAD_TPP", "CODVINCULACIONNOVEDAD", "VINCULACIONNOVEDAD", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarDepuracionDependenciaResponsable(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("DEPURACIONEMPLEADO_VPP", "CODEMPLEADO", "EMPLEADO", Condicion, ObjCodigo, ObjDescripcion);
		}

		/// <summary>
		/// Uses the same CodDependencia/Dependencia pair as ProcesoDepuracionBuscarDependencias,
		/// but with the DEPURACIONDEPENDENCIASEL_VPP source.
		/// </summary>
		public static string BuscarDependenciasPorResponsable(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("DEPURACIONDEPENDENCIASEL_VPP", "CodDependencia", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string ProcesoDepuracionBuscarDependencias(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("DEPURACIONDEPENDENCIAS_VPP", "CodDependencia", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string ProcesoDepuracionBuscarProcesos(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			// The only depuration helper here with a PP source, so it passes empty field names
			// like the other PP calls.
			return BuscarJs.BuscarConPostBackIl("PPDepuracionProceso", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string ProcesoDepuracionBuscarDependenciasPorCodDependencia(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			// Same source as ProcesoDepuracionBuscarDependencias, but it goes through
			// BuscarConPostBackIl.
			return BuscarJs.BuscarConPostBackIl("DEPURACIONDEPENDENCIAS_VPP", "CodDependencia", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string ProcesoDepuracionBuscarDependenciasPorCodAlterno(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			// Identical to the CodDependencia variant above except for the second argument,
			// CodAlterno.
			return BuscarJs.BuscarConPostBackIl("DEPURACIONDEPENDENCIAS_VPP", "CodAlterno", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string ProcesoDepuracionELBuscarProcesos(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			// The EL methods mirror the three non-EL post-back methods above, swapping in sources
			// whose names end in EL_VPP.
			return BuscarJs.BuscarConPostBackIl("DEPURACIONPROCESOSEL_VPP", "CodDepuracionProceso", "DepuracionProceso", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string ProcesoDepuracionELBuscarDependenciasPorCodDependencia(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarConPostBackIl("DEPURACIONDEPENDENCIASEL_VPP", "CodDependencia", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string ProcesoDepuracionELBuscarDependenciasPorCodAlterno(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			// Like its non-EL counterpart, this differs from the CodDependencia version only in
			// passing CodAlterno.
			return BuscarJs.BuscarConPostBackIl("DEPURACIONDEPENDENCIASEL_VPP", "CodAlterno", "Dependencia", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarConceptoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarConPostBackIl("PPConcepto", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

        public static string BuscarDependencia_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion, string sFiltro)
        {
            // Four-argument overload; overload resolution on argument count is what makes callers
            // reach HGDependencia instead of PPDependencia.
            return BuscarJs.BuscarIl("HGDependencia", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarDependencia_TEOConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion, string sFiltro)
        {
            return BuscarJs.BuscarConPostBackIl("HGDependencia", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarCiudadIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Although its name ends in Il like the BuscarIl wrappers, this one calls
            // BuscarConPostBackIl for PPCiudad.
            return BuscarJs.BuscarConPostBackIl("PPCiudad", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarUsuarioIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // The AHUsuario source also passes empty field names, like the PP sources.
            return BuscarJs.BuscarIl("AHUsuario", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }



        /// <summary>
        /// Takes no condition from the caller; the fixed string "CODPAIS = -1" is passed on every
        /// call.
        /// </summary>
        public static string BuscarDepartamento(string ObjCodigo, string ObjDescripcion)
        {
            string condicion = "CODPAIS = -1";
            return BuscarJs.BuscarIl("DEPARTAMENTO_TH", "CODDEPARTAMENTO", "DEPARTAMENTO", condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarCiudad(string ObjCodigo, string ObjDescripcion)
        {
            // As in BuscarDepartamento, the condition is fixed in code rather than taken from the
            // caller.
            string condicion = "CODDEPARTAMENTO = -1";
            return BuscarJs.BuscarIl("CIUDAD_TH", "CODCIUDAD", "CIUDAD", condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarCiudadExt(string ObjCodigo, string ObjDescripcion)
        {
            // Passes an empty condition. BuscarCiudadColombiaExt below differs only in its source
            // name, CIUDADCOLOMBIA_VPP.
            return BuscarJs.BuscarIl("CIUDAD_VPP", "CODCIUDAD", "CIUDADEXT", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarCiudadColombiaExt(string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CIUDADCOLOMBIA_VPP", "CODCIUDAD", "CIUDADEXT", "", ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// The condition arrives as the last parameter here, but it is forwarded fourth, into the
        /// same slot Condicion fills in the earlier methods.
        /// </summary>
        public static string BuscarAfiliado(string ObjCodigo, string ObjDescripcion, string objCondicion)
        {
            return BuscarJs.BuscarIl("AFILIADO_VFM", "NUMERODOCUMENTO", "NOMBRECOMPLETO", objCondicion, ObjCodigo, ObjDescripcion);

        }

        /// <summary>
        /// Same parameter order as BuscarAfiliado: objCondicion comes last and is forwarded fourth.
        /// </summary>
        public static string BuscarJuzgado(string ObjCodigo, string ObjDescripcion, string objCondicion)
        {
            return BuscarJs.BuscarIl("TERCEROS_TCL", "CODTERCERO", "TERCERO", objCondicion, ObjCodigo, ObjDescripcion);

        }

        /// <summary>
        /// Uses the first cascade helper with an empty condition; BuscarEmpleadores below uses the
        /// second one.
        /// </summary>
        public static string BuscarCertificadoras(string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarEnCascadaCombo1("CETILCERTIFICADORAS_TPP", "NITCERTIFICADORA", "NOMBRE", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarEmpleadores(string objCodigo, string objDescripcion, string objCondicion, string idCampoPadre)
        {
            // idCampoPadre is forwarded as an extra last argument, making this the only
            // seven-argument call in the class.
            return BuscarJs.BuscarEnCascadaCombo2("CETILEMPLEADORES_TPP", "NITEMPLEADOR", "NOMBRE", objCondicion, objCodigo, objDescripcion, idCampoPadre);
        }

        /// <summary>
        /// Se consultan las posiciones que se encuentran VACANTES
        /// </summary>
        public static string BuscarPosicion(string ObjCodigo, string ObjDescripcion)
        {
            // The condition ESTADO='VACANTE' is fixed in code, and the field names CODPOSICION and
            // CARGO are passed explicitly.
            return BuscarJs.BuscarConPostBackIl("POSICIONCONTRATACION_TEO", "CODPOSICION", "CARGO", "ESTADO='VACANTE'", ObjCodigo, ObjDescripcion);
        }

	}
}
