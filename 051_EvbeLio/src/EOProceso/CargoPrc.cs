using System;
using System.Data;
using System.Data.Common;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;

using EOModelo = EvbeLio.EO.Modelo;
using EODato = EvbeLio.EO.BD;

using EVROLIN.HG.Comun;
using System.Web;

using UtilHGBD = EVROLIN.HG.BD.UtilHGBD;

using EOP = EvbeLio.EO.Proceso;

namespace EOProceso
{
    /// <summary>
    /// Process layer for positions assigned to a dependency. It validates them, checks them against
    /// the approved staffing limit, and inserts, updates or deletes them through
    /// CargoDependenciaBD.
    /// </summary>
    public class CargoPrc : BasePrc
    {
        // Requiere de alimentar en la  ModuloActoAdmTipo para el modulo de Cargos = 3
        public const string sCodObligatorioActoAdm = "EOCargoDepcia";

        // Código tabla Alias Configurador. Cod = 5, Valor = 5 para Planta viabilizada.
        public const int C_PLANTA_VIABILIZADA = 5;
        public CargoPrc(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
        }
        /// <summary>
        /// Valida los datos del modelo y verifica la ocurrencia máxima
        /// </summary>
        /// <param name="model"></param>
        /// <param name="sModo"></param>
        private void ValidarDatosCargo(EvbeLio.EO.Modelo.Cargo model, String sModo)
        {
            // Pasar a texto las fechas
            String sFechaIni = model.FECHAINI.HasValue ? model.FECHAINI.Value.ToShortDateString() : "";
            String sFecharFin = model.FECHAFIN.HasValue ? model.FECHAFIN.Value.ToShortDateString() : "";
            String sActoFecha = model.ACTOADMINISTRATIVOFECHA.HasValue ? model.ACTOADMINISTRATIVOFECHA.Value.ToShortDateString() : "";
			UtilHGBD baseHG = new UtilHGBD(Motor);
			// Whether the administrative act fields are required comes from the EsObligatorio
			// setting keyed by sCodObligatorioActoAdm, so the same model can pass or fail
			// depending on configuration.
			bool EsObligatorioActoAdministrativo = baseHG.EsObligatorio(sCodObligatorioActoAdm);

			// A null FECHAINI becomes an empty string, so a missing start date stops here and
			// never reaches Convert.ToDateTime in InsertarCargo.
			if (string.IsNullOrWhiteSpace(sFechaIni)) throw new System.ApplicationException("Debe Digitar La Fecha Inicial");
			if (!EVROLIN.HG.Comun.Validar.EsFecha(sFechaIni)) throw new System.ApplicationException("La Fecha Inicial no es válida");
			// The end date is optional and is only checked for format when present.
			if (!String.IsNullOrWhiteSpace(sFecharFin))
				if (!EVROLIN.HG.Comun.Validar.EsFecha(sFecharFin)) throw new System.ApplicationException("La Fecha Final no es válida");

			if (string.IsNullOrWhiteSpace(model.CODCARGOEMPRESA))
			{ throw new System.ApplicationException("Debe seleccionar un Cargo Activo"); }
			if (!EVROLIN.HG.Comun.Validar.EsNumero(model.CODCARGOEMPRESA)) throw new System.ApplicationException("Debe seleccionar un Cargo Válido");
			// Negative codes are rejected and zero is accepted.
			if (Convert.ToDecimal(model.CODCARGOEMPRESA) < 0) throw new System.ApplicationException("Debe seleccionar un Cargo Válido");
			if (string.IsNullOrWhiteSpace(model.OCURRENCIACARGO.ToString()))
			{ throw new System.ApplicationException("Debe digitar la Ocurrencia"); }
			if (!EVROLIN.HG.Comun.Validar.EsNumero(model.OCURRENCIACARGO.ToString())) throw new System.ApplicationException("Debe digitar una Ocurrencia Válida");
			// Zero passes this check, and only a negative occurrence is rejected.
			if (Convert.ToDecimal(model.OCURRENCIACARGO.ToString()) < 0) throw new System.ApplicationException("Debe digitar una Ocurrencia Válida");

			// 28-Ago-2016 Titulo del cargo debe de estar acorde con la dependencia
			if (Motor.LeerConfiguracionPrincipal(16, "N") != "N")
			{
				using (EODato.CargoDependenciaBD CargoDependenciaDAT = new EODato.CargoDependenciaBD(Motor))
				{
					if (!CargoDependenciaDAT.ValidarCargosDeDependencias(model.CODDEPENDENCIA, model.CODCARGOEMPRESA))
					{
						throw new System.ApplicationException("El Cargo no es válido para esta Dependencia");
					}
				}
			}
			// 28-Ago-2016 Titulo del cargo debe de estar acorde con la dependencia

			if (EsObligatorioActoAdministrativo)
			{
			   	// These three act fields are required only when EsObligatorioActoAdministrativo is
			   	// true; otherwise they may all be empty.
			   	if (string.IsNullOrWhiteSpace(model.CODACTOADMINISTRATIVO.ToString()))
					throw new System.ApplicationException("El acto administrativo no es válido");
				if (string.IsNullOrWhiteSpace(sActoFecha))
					throw new System.ApplicationException("Fecha Acto Administrativo no es válida");
				if (string.IsNullOrWhiteSpace(model.ACTOADMINISTRATIVONUMERO))
					throw new System.ApplicationException("Numero Acto Administrativo no es válido");
			}
		}
        /// <summary>
        /// Inserta los cargos de dependencia desde el Wizard
        /// antes de insertar verifica si no esta superando las ocurrencias de
        /// la tabla de planta 
        /// </summary>
        /// <param name="model"></param>
        /// <param name="sModo"></param>
        public void InsertarCargo(EvbeLio.EO.Modelo.Cargo model, String sModo)
        {
            object Fecha_Final = DBNull.Value;
            object Acto_Fecha = DBNull.Value;
            object Acto_Codigo = DBNull.Value;
            object Acto_Num = DBNull.Value;
            object Observacion = DBNull.Value;
            String sConsultaPlanta;
            String sDescCargoDependencia;
            String sCargoTipo;
            decimal OcurrenciaAct = 0;
            decimal OcurrenciaLim = 0;
            decimal CodModeloPresupuesto;

            // This parse runs before validation, so a null or non-numeric CONSECUTIVO throws a
            // framework exception instead of one of the validation messages.
            decimal dConsecutivo = decimal.Parse(model.CONSECUTIVO);

            ValidarDatosCargo(model, sModo);

            // Pasar a texto las fechas
            String sFechaIni = model.FECHAINI.HasValue ? model.FECHAINI.Value.ToShortDateString() : "";
            String sFecharFin = model.FECHAFIN.HasValue ? model.FECHAFIN.Value.ToShortDateString() : "";
            String sActoFecha = model.ACTOADMINISTRATIVOFECHA.HasValue ? model.ACTOADMINISTRATIVOFECHA.Value.ToShortDateString() : "";

            EVROLIN.HG.BD.SeguridadBD seguridadBD = new EVROLIN.HG.BD.SeguridadBD(Motor);
            // When setting 6020 is "S", the staffing-limit check is skipped and the previous
            // occurrence is saved in place of the requested one.
            bool sSedesBloquearValidaciones = (Motor.LeerConfiguracion(6020, "N")).Equals("S");
            // Requires an active HTTP session that holds "Entidad". Without it this line throws
            // before anything is saved.
            String sCodEntidad = HttpContext.Current.Session["Entidad"].ToString();

            if (EVROLIN.HG.Comun.Validar.EsFecha(sFecharFin)) Fecha_Final = EVROLIN.HG.Comun.Fecha.ParseFecha(sFecharFin);
            if (EVROLIN.HG.Comun.Validar.EsFecha(sActoFecha)) Acto_Fecha = EVROLIN.HG.Comun.Fecha.ParseFecha(sActoFecha);
            if (!string.IsNullOrWhiteSpace(model.CODACTOADMINISTRATIVO.ToString())) Acto_Codigo = model.CODACTOADMINISTRATIVO;
            if (EVROLIN.HG.Comun.Validar.EsNumero(model.ACTOADMINISTRATIVONUMERO)) Acto_Num = decimal.Parse(model.ACTOADMINISTRATIVONUMERO);
            if (!string.IsNullOrWhiteSpace(model.OBS)) Observacion = model.OBS;

            // Disposed in the finally block, so it is released even when the limit check throws.
            EODato.CargoDependenciaBD CargoDBD = new EODato.CargoDependenciaBD(Motor);
            try
            {
                // Si esta parametrizada la planta viabilizada no sigue con la validación siguiente
                // y omite la ocurrencia.
                if (!sSedesBloquearValidaciones && seguridadBD.LeerConfiguracionSeguridad(5, "S") == "S")  //Semillero Codigo de Configurador Seguridad Planta viabilizada
                {
                    // Se consulta la Consulta SQL que calcula, la ocurrencia limite y el tipo de cargo.
                    sConsultaPlanta = CargoDBD.ObtenerCodCargoTipo(model.CODCARGOEMPRESA);

                    // The returned text is expected as "query,cargo type". Without a comma, index
                    // 1 throws IndexOutOfRangeException.
                    String[] CodigoCargoTipo = sConsultaPlanta.Split(',');

                    // La parte 0 es la consulta para sacar el Cargo Limite
                    sConsultaPlanta = CodigoCargoTipo[0];
                    // La parte 1 es la descripción del cargo
                    sCargoTipo = CodigoCargoTipo[1];

                    // When the query part is empty, the limit and the current count both stay 0,
                    // so any positive requested occurrence fails the check below.
                    if (!String.Equals(sConsultaPlanta,""))
                    {
                        // Se ejecuta la consulta del la Planta Limite
                        OcurrenciaLim = CargoDBD.Ocurrencialimite(sConsultaPlanta, sCodEntidad);
                        // Se ejecuta la consulta de la Planta actual
                        OcurrenciaAct = CargoDBD.OcurrenciaActual(model.CODDEPENDENCIA, sConsultaPlanta, model.CODCARGOEMPRESA);
                    }

                    // SE HACEN LAS OPERACIONES
                    // Se convierten en decimal
                    if (OcurrenciaLim < decimal.Parse(model.OCURRENCIACARGO.ToString()) + OcurrenciaAct)
                    {
                        sDescCargoDependencia = CargoDBD.ValidaCargo(model.CODCARGOEMPRESA);

                        String sMensaje = String.Format("La ocurrencia ingresada, para el cargo: {0}, hace que se exceda la planta aprobada, que es de: {1}, para el tipo de cargo: {2}",
                            sDescCargoDependencia, OcurrenciaLim, sCargoTipo);
                        throw new System.ApplicationException(sMensaje);
                    }
                }

                // The requested occurrence is the value passed to Insertar and Actualizar in the
                // budget-model position.
                CodModeloPresupuesto = Convert.ToDecimal((object)model.OCURRENCIACARGO);

                //Sedes desde SED Entidad
                if (sSedesBloquearValidaciones) CodModeloPresupuesto = Convert.ToDecimal(model.OcurrenciaAnterior);

                using (EstructuraPrc EstructuraPRC = new EstructuraPrc(Motor))
                {
                    // When the dependency is inactive, nothing is written and no exception is
                    // raised.
                    if (EstructuraPRC.EstaActivo(model.CODDEPENDENCIA))
                    {
                        // "I" inserts and "U" updates. Any other mode throws only after the limit
                        // check has already run.
                        if (sModo == "I")
                            CargoDBD.Insertar(model.CODDEPENDENCIA, model.CODCARGOEMPRESA, dConsecutivo,
                                        CodModeloPresupuesto, Convert.ToDecimal(model.CODDEDICACIONLABORAL),
                                        Convert.ToDateTime(sFechaIni), Fecha_Final, Observacion, Acto_Codigo, Acto_Fecha, Acto_Num);
                        else if (sModo == "U")
                            CargoDBD.Actualizar(model.CODDEPENDENCIA, model.CODCARGOEMPRESA, dConsecutivo,
                                        CodModeloPresupuesto, Convert.ToDecimal(model.CODDEDICACIONLABORAL),
                                        Convert.ToDateTime(sFechaIni), Fecha_Final, Observacion, Acto_Codigo, Acto_Fecha, Acto_Num);
                        else throw new ApplicationException("Falta parametro Modo. Consulte con su proveedor del programa");
                    }
                }

            }
            finally
            {
                if (CargoDBD != null) CargoDBD.Dispose();
            }

        }
        /// <summary>
        /// Eliminar los cargos
        /// </summary>
        /// <param name="sCodCargo"></param>
        public void EliminarCargo(String sCodDependencia, String sCodCargo, String sConsecutivo)
        {
            using (EstructuraPrc EstructuraPRC = new EstructuraPrc(Motor))
            {
                // Deleting a position is allowed only under an active dependency. An inactive one
                // raises an error instead.
                if (EstructuraPRC.EstaActivo(sCodDependencia))
                {
                    using (EODato.CargoDependenciaBD Datos = new EODato.CargoDependenciaBD(Motor))
                    {
                        // sConsecutivo must parse as a decimal, or decimal.Parse throws.
                        Datos.Borrar(sCodDependencia, sCodCargo, decimal.Parse(sConsecutivo));
                    }
                }
                else
                {
                    throw new ApplicationException("La dependencia seleccionada se encuentra inactiva");
                }
            }
        }
        /// <summary>
        /// Cargar los cargos activos en un rango
        /// </summary>
        /// <param name="CodigoCargo">Codigo del cargo</param>
        /// <param name="Descripcion">descripcion del cargo</param>
        /// <returns></returns>
        public IDbCommand CargarFiltro(string CodigoCargo, String Descripcion)
        {
            // An empty code means no code filter. A non-empty code must be numeric.
            if (!string.IsNullOrWhiteSpace(CodigoCargo) && !EVROLIN.HG.Comun.Validar.EsNumero(CodigoCargo))
                throw new ApplicationException("Debe ingresar un número válido");

            EvbeLio.EO.BD.CargoBD DatosCargo = new EvbeLio.EO.BD.CargoBD(Motor);
            return DatosCargo.CargarFiltro(CodigoCargo, Descripcion);
        }
        /// <summary>
        /// Retorna el código como numero del cargo para ser editado
        /// </summary>
        /// <param name="codCargo"></param>
        public DataTable CargarCargoEmpresa(String codCargo)
        {
            using (EODato.CargoBD DatosCargo = new EODato.CargoBD(Motor))
            {
                // DataSourceFiltro is read after CargarCargoEmpresa fills it and before the data
                // object is disposed.
                DatosCargo.CargarCargoEmpresa(codCargo);
                return DatosCargo.DataSourceFiltro;

            }
        }
    }
}
