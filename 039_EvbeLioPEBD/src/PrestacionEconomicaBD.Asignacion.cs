using FendaNo.Modelo.PE;
using PrestacionFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionFallo_MPE_TO;
namespace EvbeLio.PE.BD
{
    using LinqKit;
    using Modelo;
    using EvbeLio.CL.Modelo;
    using EvbeLio.FM.Modelo;
    using EvbeLio.HG.BD;
    using EvbeLio.HG.Modelo;
    using EvbeLio.PE.BD.Contexto;
    using EvbeLio.PP.Modelo;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
		using System.Linq.Dynamic.Core;
    public partial class PrestacionEconomicaBD : BaseBD
    {
        public void ActualizarFalloCargarCopia(decimal codPrestacionEconomica, bool cargarCopia)
        {
            // The flag is stored as "S" or "N". If the claim has no ruling row, nothing is
            // written.
            PrestacionFallo_MPE prestacionFallo = this._contexto.PrestacionFallo_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            if (prestacionFallo != null)
            {
                if (cargarCopia)
                {
                    prestacionFallo.CARGARCOPIA = "S";
                }
                else
                {
                    prestacionFallo.CARGARCOPIA = "N";
                }
                this._contexto.SaveChanges();
            }
        }
        /// <summary>
        /// Metodo para seleccionar el Empleado Prestacion por código del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public EmpleadoPrestacion_MPE SeleccionarEmpleadoPrestacion(decimal codEmpleado)
        {
            // Returns null when the employee has no record, and the first match if there are
            // several.
            return this._contexto.EmpleadoPrestacion_MPE.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
        }
        /// <summary>
        /// Método para seleccionar un resultado de prestación para el perfil de la Secretaria
        /// </summary>
        /// <param name="codResultado"></param>
        /// <returns></returns>
        public ResultadoPrestacion_MPE ObtenerResultadoSecretaria(decimal codResultado)
        {
            // Returns null when no result has this code.
            return this._contexto.ResultadoPrestacion_MPE.FirstOrDefault(x => x.CODRESULTADOPRESTACION == codResultado);
        }
        /// <summary>
        /// Método para seleccionar el BeneficiarioRegla_MPE
        /// </summary>
        /// <returns></returns>
        public List<BeneficiarioRegla_MPE> SeleccionarBeneficiarioReglaLista()
        {
            return this._contexto.BeneficiarioRegla_MPE.ToList();
        }
        /// <summary>
        /// Metodo para validar si un numero de matrícula inmobiliaria está registrado en mas de una prestación
        /// </summary>
        /// <returns></returns>
        public bool ExisteMatriculaInmobiliaria(decimal codPrestacionEconomica, string matriculaInmobiliaria)
        {
            var consulta = from pe in this._contexto.PrestacionEconomica_MPE
                           join iv in this._contexto.InformacionVivienda_MPE
                           on pe.CODPRESTACIONECONOMICA equals iv.CODPRESTACIONECONOMICA
                           where pe.CODPRESTACIONECONOMICA != codPrestacionEconomica && iv.MATRICULAINMOBILIARIA == matriculaInmobiliaria
                           select pe;
            // The claim being edited is excluded, so saving it again with its own registration
            // number does not count as a duplicate. The result is true when at least one other
            // claim uses that number.
            return (consulta.FirstOrDefault() != null);
        }
        /// <summary>
		/// Metodo para obtener una constante de la configuración
		/// </summary>
		/// <param name="codConfiguracion">Autoincremental del configuración</param>
		/// <returns>Valor de la constante solicitada</returns>
		public string ObtenerConfiguracion(int codConfiguracion)
        {
            // The code is an int, so only a number is placed in the query text. The result is null
            // when no configuration row matches.
            var sql = $"SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = {codConfiguracion}";
            string valor_constante = this._contexto.Database.SqlQuery<string>(sql).FirstOrDefault();
            return valor_constante;
        }
        /// <summary>
        /// Metodo para Remover el pago para una prestación 
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        public void RemoverPagoPrestacion(decimal codPrestacionEconomica)
        {
            // The schedule and payment results are cleared and the status is set to 46 with a new
            // status date. Nothing is saved when the claim does not exist.
            PrestacionEconomica_MPE prestacion = this._contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            if (prestacion != null)
            {
                prestacion.APLICOCRONOGRAMA = null;
                prestacion.CODCRONOGRAMA = null;
                prestacion.CODESTADOPRESTACION = 46;
                prestacion.FECHAESTADO = DateTime.Now;
                prestacion.VALORFOMAG = null;
                prestacion.RESPUESTAPAGO = null;
                prestacion.CODIGOSAPLICADOS = null;
                this._contexto.SaveChanges();
            }
        }
        /// <summary>
        /// Método para buscar prestaciones que van a contar con envio de notificacion automatica
        /// </summary>
        /// <returns></returns>
        /// <param name="estadoPrestacion">Estado de la prestación a buscar</param>
        /// <param name="estadoTiempo">Estado del tiempo a buscar</param>
        public List<PrestacionProcesoAutomatico_M> PrestacionesParaNotificacionAutomatica(EnumEstadoPrestacion estadoPrestacion, EnumEstadoTiempo estadoTiempo)
        {
            // Unlike tacit withdrawal, this does not compare the view row's status with the
            // claim's current status. SYSDATE means the deadline is checked against the database
            // clock, not the application's.
            var consulta = $@"SELECT PT.CODPRESTACIONECONOMICA, E.CODCONEXION
                FROM PRESTACIONTIEMPO_VPE PT
                INNER JOIN PRESTACIONECONOMICA_TPE PE ON PT.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA
                INNER JOIN ENTIDAD_TH E ON PE.CODENTIDAD = E.CODENTIDAD
                WHERE PT.CODESTADOPRESTACION = {Motor.Sql.Numero((int)estadoPrestacion)}
                AND PT.CODESTADOTIEMPO = {Motor.Sql.Numero((int)estadoTiempo)}
                AND PT.FECHATIEMPOXESTADO < SYSDATE";
            return this._contexto.Database.SqlQuery<PrestacionProcesoAutomatico_M>(consulta).ToList();
        }
        /// <summary>
        /// Método para buscar prestaciones que pasaron el tiempo de espera de subsanación ó fecha de pago para pasar a desistimiento tacito
        /// </summary>
        /// <returns>Lista de prestaciones para pasar a desistimiento tacito </returns> 
        /// <param name="fechaDesde">Fecha desde donde se buscan las prestaciones</param>
        public List<PrestacionProcesoAutomatico_M> PrestacionesParaDesistimientoTacito(DateTime? fechaDesde)
        {
            List<object> parametros = new List<object>();
            // Each Motor.CrearParamEF call receives the same list that is later passed to
            // SqlQuery, so the parameters in the list must stay in step with the placeholders
            // built into the text.
            string consulta = @"SELECT PT.CODPRESTACIONECONOMICA, E.CODCONEXION
                FROM PRESTACIONTIEMPO_VPE PT
                INNER JOIN PRESTACIONECONOMICA_TPE PE ON PT.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA AND PT.CODESTADOPRESTACION = PE.CODESTADOPRESTACION
                INNER JOIN ENTIDAD_TH E ON PE.CODENTIDAD = E.CODENTIDAD
                WHERE PT.CODESTADOTIEMPO = " + Motor.CrearParamEF(parametros, 5m) + @"
                AND PT.FECHATIEMPOXESTADO < " + Motor.Sql.Now();
            // With no start date there is no lower bound, so every overdue row with time status 5
            // is returned, however old.
            if (fechaDesde.HasValue)
            {
                consulta += @"
                AND PT.FECHATIEMPOXESTADO >= " + Motor.CrearParamEF(parametros, fechaDesde.Value);
            }
            return this._contexto.Database.SqlQuery<PrestacionProcesoAutomatico_M>(consulta, parametros.ToArray()).ToList();
        }
        /// <summary>
		/// Método para seleccionar PrestacionAsignacion_MPE de un PrestacionEconomica_MPE
		/// </summary>
		/// <param name="codPrestacionEconomica"></param>
		/// <returns></returns>
		public PrestacionAsignacion_MPE SeleccionarPrestacionAsignacion(decimal codPrestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            // Without an explicit context, the class's own context is used.
            if (contexto == null) contexto = _contexto;
            return contexto.PrestacionAsignacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }
        /// <summary>
        /// Método para Editar o insertar PrestacionAsignacion_MPE
        /// </summary>
        /// <param name="prestacionAsignacion"></param>
        /// <param name="contexto"></param>
        public void EditarPrestacionAsignacion(PrestacionAsignacion_MPE prestacionAsignacion, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;
            // The lookup uses the same context that will save, so the row it returns is tracked
            // and its changes are persisted by SaveChanges.
            PrestacionAsignacion_MPE prestacionAsignacion_MPE = SeleccionarPrestacionAsignacion(prestacionAsignacion.CODPRESTACIONECONOMICA, contexto);
            if (prestacionAsignacion_MPE == null)
            {

                contexto.PrestacionAsignacion_MPE.Add(prestacionAsignacion);
                contexto.SaveChanges();
            }
            else
            {
                // On update only the four certificate fields are copied. Any other values on the
                // incoming object are ignored when a row already exists.
                prestacionAsignacion_MPE.USUARIOCERLABORAL = prestacionAsignacion.USUARIOCERLABORAL;
                prestacionAsignacion_MPE.APROBADOCERLABORAL = prestacionAsignacion.APROBADOCERLABORAL;
                prestacionAsignacion_MPE.USUARIOCERSALARIAL = prestacionAsignacion.USUARIOCERSALARIAL;
                prestacionAsignacion_MPE.APROBADOCERSALARIAL = prestacionAsignacion.APROBADOCERSALARIAL;
                contexto.SaveChanges();
            }
        }
        /// <summary>
        /// Método para seleccionar el Banco_MPE
        /// </summary>
        /// <returns>Todos los bancos</returns>
        public List<Banco_MPE> SeleccionarBancoLista()
        {
            return this._contexto.Banco_MPE.ToList();
        }

        /// <summary>
        /// Metodo para validar si el numero de cuenta tiene la cantidad de digitos válidas para el banco seleccionado
        /// </summary>
        /// <param name="numCuenta">Numero de cuenta</param>
        /// <param name="codBanco">codigo del banco seleccionado</param>
        /// <returns>Retorna true si el numero de cuenta cumple con la regla de digitos válidos</returns>
        public bool ValidarCantidadDigitosBanco(string numCuenta, decimal codBanco)
        {
            Banco_MPE banco = this._contexto.Banco_MPE.FirstOrDefault(x => x.CODBANCO == codBanco);
            // If the bank is not found or has no length rule, the account number is accepted.
            if (banco != null && !String.IsNullOrWhiteSpace(banco.CANTIDADDIGITOSVALIDA))
            {
                string[] arrayCantidad = banco.CANTIDADDIGITOSVALIDA.Trim().Split(',');
                // Each comma-separated entry is an accepted length, and matching any one of them
                // is enough. For example, "10,12" accepts 10- and 12-digit account numbers and
                // rejects an 11-digit one.
                return arrayCantidad.Any(cant => {
                    int cantidadDigitosValida = Convert.ToInt32(cant.Validar());
                    return numCuenta.Length == cantidadDigitosValida;
                });
            }
            return true;
        }
        /// <summary>
        /// Metodo para guardar o actualizar un PrestacionEconomicaEstado_MPE de la prestacion
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación economica</param>
        /// <param name="esAsignarCronograma"></param>
        /// <param name="esRemoverCronograma"></param>
        /// <param name="esReportarCronograma"></param>
        /// <param name="esConsultarCronograma"></param>
        public void ActualizarPrestacionEstado(decimal codPrestacionEconomica, bool esAsignarCronograma = false, bool esRemoverCronograma = false, bool esReportarCronograma = false, bool esConsultarCronograma = false)
        {
            string operacion;
            PrestacionEconomicaEstado_MPE prestacionEconomicaEstado = this._contexto.PrestacionEconomicaEstado_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            if (prestacionEconomicaEstado == null)
            {
                prestacionEconomicaEstado = new PrestacionEconomicaEstado_MPE
                {
                    CODPRESTACIONECONOMICA = codPrestacionEconomica,
                };
                operacion = "I";
            }
            else
            {
                operacion = "U";
            }
            // Only the first flag that is true is recorded. If none is set, a missing row is still
            // created holding just the claim code.
            if (esAsignarCronograma)
            {
                prestacionEconomicaEstado.ASIGNARCRONOGRAMAFECHA = DateTime.Now;
                prestacionEconomicaEstado.ASIGNARCRONOGRAMAUSUARIO = Motor.Certificado.Usuario;
            }
            else if (esRemoverCronograma)
            {
                prestacionEconomicaEstado.REMOVERCRONOGRAMAFECHA = DateTime.Now;
                prestacionEconomicaEstado.REMOVERCRONOGRAMAUSUARIO = Motor.Certificado.Usuario;
            }
            else if (esReportarCronograma)
            {
                prestacionEconomicaEstado.REPORTARCRONOGRAMAFECHA = DateTime.Now;
                prestacionEconomicaEstado.REPORTARCRONOGRAMAUSUARIO = Motor.Certificado.Usuario;
            }
            else if (esConsultarCronograma)
            {
                prestacionEconomicaEstado.RESPONDERCRONOGRAMAFECHA = DateTime.Now;
                prestacionEconomicaEstado.RESPONDERCRONOGRAMAUSUARIO = Motor.Certificado.Usuario;
            }
            // Both branches save without audit. The operation flag only decides whether the new
            // entity has to be added first.
            if (operacion == "I")
            {
                this._contexto.PrestacionEconomicaEstado_MPE.Add(prestacionEconomicaEstado);
                this._contexto.SaveChangesNoAudit();
            }
            else
            {
                this._contexto.SaveChangesNoAudit();
            }
        }
    }
}
