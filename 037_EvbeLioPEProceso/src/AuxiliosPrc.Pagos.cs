/*
 * Handles the payment and notification stages of auxilio prestaciones, mostly by checking state
 * and then handing work to the shared `_auxiliosBD` data object or to `TransaccionSiguientePaso`.
 * Payment moves a prestación, or one beneficiary of it, along a small state cycle.
 * `AsignarPagoAuxilios` takes it from AprobadaParaPago to AsignadaACronograma,
 * `ReportarPagoAuxilios` moves it to ReportadaAPagador, `ReversarPagoAuxilios` returns it to
 * AsignadaACronograma, and `RemoverPagoAuxilios` sends it back to AprobadaParaPago. State and
 * phase rules are read from `Motor` configuration keys and `PREAUXCONF` aliases, so behaviour can
 * change without code changes. The remaining members are thin lookups and updates on the same data
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using Newtonsoft.Json;
using ClosedXML.Excel;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using SolicitudAuxilio_M = EvbeLio.PE.Modelo.SolicitudAuxilio_M;
using Usuario_MFM = EvbeLio.FM.Modelo.Usuario_MFM;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using FasesEnum = EvbeLio.PE.Modelo.FasesEnum;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;

namespace EvbeLio.PE.Proceso
{
    public partial class AuxiliosPrc : BasePrc
    {
        /// <summary>
        /// Finalizar liquidación
        /// </summary>
        /// <param name="codPrestacion"></param>
        public void FinalizarLiquidacion(decimal codPrestacion)
        {
            // The action check for "VALACCFINLIQ" runs first, so if it throws, no step transition
            // is attempted.
            ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCFINLIQ");
            // Closes the liquidation step as Resuelto and moves the prestación to RespuestaAuxilio
            // through the Respuesta step.
            this.TransaccionSiguientePaso(codPrestacion, (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum.Respuesta.Id, (decimal)EstadoPrestacionAuxilioEnum.RespuestaAuxilio.Id);
        }

        /// <summary>
        /// Seleccionar tipo prestación
        /// </summary>
        /// <param name="codTipoPrestacion"></param>
        /// <returns></returns>
        public TipoPrestacionAuxilio_MPE SeleccionarTipoPrestacion(decimal codTipoPrestacion)
        {
            return _auxiliosBD.SeleccionarTipoPrestacion(codTipoPrestacion);
        }

        /// <summary>
        /// Seleccionar auxilio
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public Auxilio_MPE SeleccionarAuxilio(decimal codPrestacion)
        {
            return _auxiliosBD.SeleccionarAuxilio(codPrestacion);
        }

        /// <summary>
        /// Seleccionar auxilio beneficiario
        /// </summary>
        /// <param name="codAuxilioBeneficiario"></param>
        /// <returns></returns>
        public AuxilioBeneficiario_MPE SeleccionarAuxilioBeneficiario(decimal codAuxilioBeneficiario)
        {
            return _auxiliosBD.SeleccionarAuxilioBeneficiario(codAuxilioBeneficiario);
        }

        /// <summary>
        /// Seleccionar auxilio Beneficiario Lista
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public List<AuxilioBeneficiario_MPE> SeleccionarAuxilioBeneficiarioLista(decimal codPrestacion)
        {
            return _auxiliosBD.SeleccionarAuxilioBeneficiarioLista(codPrestacion);
        }

        /// <summary>
        /// Asignar Pago Auxilios Dto
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public PagoAuxilios_MFM AsignarPagoAuxilios(AsignarPagoAuxilioRequest request)
        {
            // Payment type code that the cronograma must carry when assigning the prestación
            // itself (no beneficiary) and the AUXVALIDTIPOPAGOCRONODOCENTE check is on.
            short tipoPagoAuDoc = 1;

            decimal codPrestacion = request.CodPrestacion;
            decimal codAuxilioBeneficiario = request.CodAuxilioBeneficiario;
            string cronograma = request.Cronograma;
            decimal? codCronograma = request.CodCronograma;
            decimal? codTipoPagoAuxilio = request.CodTipoPagoAuxilio;
            string usuario = request.Usuario;

            //Actualizar auxilio
            this.ActualizarAuxilioCronograma(codPrestacion, cronograma, codAuxilioBeneficiario);

            //Obtener auxilio
            Auxilio_MPE auxilio = this.SeleccionarAuxilio(codPrestacion);
            if (auxilio == null)
            {
                throw new ApplicationException(string.Format("No se encontró información del auxilio seleccionado. Prestación: {0}", codPrestacion));
            }
            // Only a prestación in AprobadaParaPago can be assigned. For any other state, its name
            // is looked up so the message can show it.
            if (auxilio.CODESTADOPRESTACION != (decimal)EstadoPrestacionAuxilioEnum.AprobadaParaPago.Id)
            {
                var estadoAuxilio = this.ObteneEstadoAuxilio(auxilio.CODESTADOPRESTACION);
                throw new ApplicationException("No se puede asignar una prestación en estado " + estadoAuxilio.ESTADOPRESTACION);
            }

            //Obtener beneficiario
            AuxilioBeneficiario_MPE beneficiario = null;
            decimal? tipoPago;
            // A beneficiary code of -1 means the whole prestación is assigned rather than one
            // beneficiary. In that case, only the else-if check below applies.
            if (codAuxilioBeneficiario != decimal.MinusOne)
            {
                beneficiario = this.SeleccionarAuxilioBeneficiario(codAuxilioBeneficiario);
                if (beneficiario == null)
                {
                    throw new ApplicationException(string.Format("No se encontró el beneficiario seleccionado. Código Beneficiario: {0}", codAuxilioBeneficiario));
                }
                // A beneficiary with no payment state yet passes this check. One with a state
                // passes only when that state is AprobadaParaPago.
                if (beneficiario.CODESTADOPAGO != null && beneficiario.CODESTADOPAGO != (decimal)EstadoPrestacionAuxilioEnum.AprobadaParaPago.Id)
                {
                    var estadoAuxilio = this.ObteneEstadoAuxilio(beneficiario.CODESTADOPAGO.Value);
                    throw new ApplicationException("No se puede asignar un beneficiario que ya esta en un proceso de pago: estado " + estadoAuxilio.ESTADOPRESTACION);
                }
                if (beneficiario.SUSPENDIDO == "S")
                {
                    throw new ApplicationException("No se puede asignar un beneficiario que se encuentra suspendido");
                }

                // The beneficiary's own payment type wins. The RPTECODTIPOPAGO value is used only
                // when CODTIPOPAGO is null.
                tipoPago = beneficiario.CODTIPOPAGO ?? beneficiario.RPTECODTIPOPAGO;
                if (tipoPago == null)
                {
                    throw new ApplicationException("No se ha definido un tipo de pago para el beneficiario");
                }
                // This compares nullable values, so a request without CodTipoPagoAuxilio never
                // matches a defined type and throws.
                if (codTipoPagoAuxilio != tipoPago)
                {
                    throw new ApplicationException("No es posible asignar el beneficiario: el tipo de pago del beneficiario no coincide con el tipo de pago configurado en el cronograma.");
                }
            }
            //Validar asignación docente por tipo de pago
            else if (this.Motor.LeerConfiguracion2("AUXVALIDTIPOPAGOCRONODOCENTE", "N").ToString() == "S" 
                && codTipoPagoAuxilio != tipoPagoAuDoc)
            {
                throw new ApplicationException("No es posible asignar el docente: el tipo de pago del docente no coincide con el tipo de pago configurado en el cronograma.");
            }

            //Obtener prestacion
            Prestacion_MPE prestacion = this.SeleccionarPrestacion(codPrestacion);
            if (prestacion == null)
            {
                throw new ApplicationException(string.Format("No se encontró la prestación seleccionada. Prestación: {0}", codPrestacion));
            }

            //Obtener prestacion info
            PrestacionInfo_MPE prestacionInfo = this.SeleccionarPrestacionInfo(codPrestacion);
            if (prestacionInfo == null)
            {
                throw new ApplicationException(string.Format("No se encontró información de la prestación seleccionada. Prestación: {0}", codPrestacion));
            }

            //Obtener liquidación valor total
            var liquidacion = this.SeleccionarLiquidacion(codPrestacion);
            // Takes the largest FVALORTOTAL value among the liquidation rows. For rows of 100 and
            // 150 it gives 150. With no such rows, or a null liquidation, it falls back to 0,
            // which is rejected below.
            var valor = liquidacion?.Where(x => x.CODFACTOR == "FVALORTOTAL")?.Max(x => (decimal?)x.VALOR) ?? 0;
            if (valor == 0)
            {
                throw new ApplicationException(string.Format("La prestación no tiene el factor: FVALORTOTAL liquidado. Prestación: {0}", codPrestacion));
            }

            // This changes state only after every check has passed. It resolves the GestionPago
            // step and sets AsignadaACronograma, passing the cronograma and beneficiary code
            // through to the transaction.
            this.TransaccionSiguientePaso(codPrestacion, (decimal)EstadoPasoAuxilioEnum.Resuelto.Id
                , (decimal)ProcesoPasoAuxilioEnum.GestionPago.Id
                , (decimal)EstadoPrestacionAuxilioEnum.AsignadaACronograma.Id
            , true
                , cronograma
                , true
                , null
                , codAuxilioBeneficiario
                , false
                , null
            );

            //Modelo de retorno
            PagoAuxilios_MFM modelo = new PagoAuxilios_MFM();
            modelo.CODPRESTACION = codPrestacion;
            modelo.CODAUXILIOBENEFICIARIO = codAuxilioBeneficiario;
            // A missing cronograma code is stored as 0.
            modelo.CODCRONOGRAMA = codCronograma ?? 0;
            modelo.CODENTIDAD = prestacion.CODENTIDAD;
            modelo.CODEMPLEADO = prestacion.CODEMPLEADO;
            // Joins the four name parts and collapses a double space left by an empty part. For
            // example, NOMBRE2 null with "Ana", "Ruiz", "Gil" becomes "Ana Ruiz Gil".
            modelo.EMPLEADO = (prestacionInfo.NOMBRE1 + " " + prestacionInfo.NOMBRE2 + " " + prestacionInfo.APELLIDO1 + " " + prestacionInfo.APELLIDO2).Replace("  ", " ").Trim();
            // `beneficiario` is only loaded when the code is not -1, so the name is read only in
            // that case.
            modelo.BENEFICIARIO = codAuxilioBeneficiario != decimal.MinusOne ? beneficiario.NOMBRECOMPLETO : null;
            modelo.VALOR = valor;
            // The model is built and returned with state "P"; this method does not store it.
            modelo.ESTADO = "P";
            modelo.USUARIOCREACION = this.Motor.Certificado.Usuario;
            modelo.FECHACREACION = DateTime.Now;
            modelo.USUARIOMODIFICACION = this.Motor.Certificado.Usuario;
            modelo.FECHAMODIFICACION = DateTime.Now;

            return modelo;
        }

        /// <summary>
        /// Actualizar auxilio cronograma
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="cronograma"></param>
        /// <param name="codAuxilioBeneficiario"></param>
        public void ActualizarAuxilioCronograma(decimal codPrestacion, string cronograma, decimal? codAuxilioBeneficiario)
        {
            // Called by `AsignarPagoAuxilios` before its validations, with the beneficiary code as
            // received, including -1.
            _auxiliosBD.ActualizarAuxilioCronograma(codPrestacion, cronograma, codAuxilioBeneficiario);
        }

        /// <summary>
        /// Seleccionar prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        private Prestacion_MPE SeleccionarPrestacion(decimal codPrestacion)
        {
            return _auxiliosBD.SeleccionarPrestacion(codPrestacion);
        }

        /// <summary>
        /// Obtene Estado Auxilio
        /// </summary>
        /// <param name="codEstado"></param>
        /// <returns></returns>
        private EstadoPrestacionAuxilio_MPE ObteneEstadoAuxilio(decimal codEstado)
        {
            // The full state list is reloaded on every call, and it throws when empty. Because of
            // the existence check, the FirstOrDefault below never returns null.
            var lista = this.ObtenerListaEstadoAuxilio();
            // Unknown codes throw here instead of returning null. Callers that build messages from
            // ESTADOPRESTACION rely on this.
            if(lista.Any(x => x.CODESTADOPRESTACION == codEstado) == false)
            {
                throw new ApplicationException("El estado de la prestación auxilio no es válido");
            }
            return lista?.FirstOrDefault(x => x.CODESTADOPRESTACION == codEstado);
        }

        /// <summary>
        /// Obtener lista estado auxilio
        /// </summary>
        /// <returns></returns>
        public List<EstadoPrestacionAuxilio_MPE> ObtenerListaEstadoAuxilio()
        {
            var lista = _auxiliosBD.ObtenerListaEstadoPrestacionAuxilio();
            // Both a null list and an empty list are treated as a load failure, so callers never
            // receive an empty list.
            if (lista == null || !lista.Any())
            {
                throw new ApplicationException("No fue posible cargar los estados de la prestación auxilio");
            }
            return lista;
        }

        /// <summary>
        /// Actualizar mensaje pago
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codAuxilioBeneficiario"></param>
        /// <param name="mensaje"></param>
        public void ActualizarMensajePago(decimal codPrestacion, decimal codAuxilioBeneficiario, string mensaje)
        {
            _auxiliosBD.ActualizarMensajePago(codPrestacion, codAuxilioBeneficiario, mensaje);
        }

        /// <summary>
        /// Remover Pago Auxilios
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codAuxilioBeneficiario"></param>
        public void RemoverPagoAuxilios(decimal codPrestacion, decimal codAuxilioBeneficiario)
        {
            // States from which removal is allowed: still approved for payment, or already placed
            // on a cronograma.
            List<decimal> estadosAcutalizaSoloBeneficiario = new List<decimal>
            {
                (decimal)EstadoPrestacionAuxilioEnum.AprobadaParaPago.Id,
                (decimal)EstadoPrestacionAuxilioEnum.AsignadaACronograma.Id,
            };

            if (codAuxilioBeneficiario != decimal.MinusOne)
            {
                //Obtener beneficiario
                var beneficiario = this.SeleccionarAuxilioBeneficiario(codAuxilioBeneficiario);
                if (beneficiario == null)
                {
                    throw new ApplicationException(string.Format("No se encontró el beneficiario seleccionado. Código Beneficiario: {0}", codAuxilioBeneficiario));
                }
                // A beneficiary with no payment state is rejected too. Its state is looked up as
                // 0, so unless 0 is a listed state, the "not valid" message from
                // `ObteneEstadoAuxilio` is thrown instead.
                if (beneficiario.CODESTADOPAGO == null || !estadosAcutalizaSoloBeneficiario.Contains(beneficiario.CODESTADOPAGO.Value))
                {
                    var estadoAuxilio = this.ObteneEstadoAuxilio(beneficiario.CODESTADOPAGO.GetValueOrDefault());
                    throw new ApplicationException("No se puede remover un beneficiario con estado de pago: " + estadoAuxilio.ESTADOPRESTACION);
                }
            }
            else
            {
                //Obtener auxilio
                Auxilio_MPE auxilio = this.SeleccionarAuxilio(codPrestacion);
                if (auxilio == null)
                {
                    throw new ApplicationException(string.Format("No se encontró información del auxilio seleccionado. Prestación: {0}", codPrestacion));
                }
                // Without a beneficiary, the prestación's own state must be one of the two allowed
                // states.
                if (estadosAcutalizaSoloBeneficiario.Contains(auxilio.CODESTADOPRESTACION) == false)
                {
                    var estadoAuxilio = this.ObteneEstadoAuxilio(auxilio.CODESTADOPRESTACION);
                    throw new ApplicationException("No se puede remover una prestación en estado " + estadoAuxilio.ESTADOPRESTACION);
                }
            }

            // Returns the GestionPago step as Devuelto and puts the prestación, or the given
            // beneficiary, back in AprobadaParaPago. From there, `AsignarPagoAuxilios` can assign
            // it again.
            this.TransaccionSiguientePaso(codPrestacion, (decimal)EstadoPasoAuxilioEnum.Devuelto.Id
                , (decimal)ProcesoPasoAuxilioEnum.GestionPago.Id
                , (decimal)EstadoPrestacionAuxilioEnum.AprobadaParaPago.Id
                , true
                , null
                , true
                , null
                , codAuxilioBeneficiario
            );

        }

        /// <summary>
        /// Seleccionar pago auxilios
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="cargarBancoLista"></param>
        /// <returns></returns>
        public PagoAuxilioItem SeleccionarPagoAuxilio(decimal codPrestacion, bool cargarBancoLista)
        {
            return _auxiliosBD.SeleccionarPagoAuxilio(codPrestacion, cargarBancoLista);
        }

        /// <summary>
        /// Reportar pago auxilios
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codAuxilioBeneficiario"></param>
        public void ReportarPagoAuxilios(decimal codPrestacion, decimal codAuxilioBeneficiario)
        {
            // No state check is made here before moving to ReportadaAPagador. Any precondition has
            // to be enforced by the caller or inside the transaction.
            this.TransaccionSiguientePaso(codPrestacion, (decimal)EstadoPasoAuxilioEnum.Resuelto.Id
                , (decimal)ProcesoPasoAuxilioEnum.GestionPago.Id
                , (decimal)EstadoPrestacionAuxilioEnum.ReportadaAPagador.Id
                , false
                , null
                , false
                , null
                , codAuxilioBeneficiario
                , false
                , null
            );
        }

        /// <summary>
        /// Reversar pago auxilios
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codAuxilioBeneficiario"></param>
        public void ReversarPagoAuxilios(decimal codPrestacion, decimal codAuxilioBeneficiario)
        {
            // Undoes a report by returning to AsignadaACronograma with the step marked Devuelto.
            // This is the opposite of `ReportarPagoAuxilios`, with the same argument layout.
            this.TransaccionSiguientePaso(codPrestacion, (decimal)EstadoPasoAuxilioEnum.Devuelto.Id
                , (decimal)ProcesoPasoAuxilioEnum.GestionPago.Id
                , (decimal)EstadoPrestacionAuxilioEnum.AsignadaACronograma.Id
                , false
                , null
                , false
                , null
                , codAuxilioBeneficiario
                , false
                , null
            );
        }

        /// <summary>
        /// Confirms that the pensioners' connection is configured before building its engine. If
        /// the check fails, the flag read below decides between rethrowing and returning null.
        /// </summary>
        private Motor ObtenerMotorPensionados()
        {
            // Defaults to "S", so by default a missing or unknown connection raises the error
            // rather than yielding null.
            bool noValidarEsquemaPension = this.Motor.LeerConfiguracion2("PREPEN_LIQ_ESQPENOBL", "S") == "S";
            try
            {
                // CONEXION_PEN holds the code of the connection record. Both an empty setting and
                // a code with no matching record raise the same message.
                var codConexion = this.Motor.LeerConfiguracion2("CONEXION_PEN", "");
                if (string.IsNullOrWhiteSpace(codConexion))
                {
                    throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");
                }
                using (ConexionBD curBd = new ConexionBD(this.Motor))
                {
                    Conexion_MH dtoCon = curBd.Seleccionar(codConexion);
                    if (dtoCon == null)
                    {
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");
                    }
                }

            }
            catch (Exception ex)
            {
                if (noValidarEsquemaPension) throw ex;
                return null;
            }

            // Reached only when the connection record exists. Building the engine itself is left
            // to `PrestacionPrc`.
            return PrestacionPrc.ObtenerMotorPensionados(this.Motor);
        }

        /// <summary>
        /// Insertar notificación acto
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codActo"></param>
        internal void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            // Records a notification for the act. `CargarNotificacionActo` and
            // `ObtenerNotificacionActo` below read by the same prestación and act pair.
            _auxiliosBD.InsertarNotificacionActo(codPrestacion, codActo);
        }
        
        /// <summary>
        /// Cargar Notificacion Acto
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codActo"></param>
        /// <returns></returns>
        public ActoNotif_M CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _auxiliosBD.CargarNotificacionActo(codPrestacion, codActo);
        }

        public static void ValidarEstadoXResultadoPrestacion(Motor motor, decimal codPrestacion, decimal codPrestacionResultado)
        {
            // The whole check is skipped unless PREAUX_HABESTXRES is exactly "S".
            var clave = motor.LeerConfiguracion2("PREAUX_HABESTXRES", "");
            if (clave != "S")
            {
                return;
            }
            //Obtener prestación
            Auxilio_MPE codPrestacionObjeto;
            using (var curBd = new AuxiliosBD(motor))
            {
                codPrestacionObjeto = curBd.SeleccionarAuxilio(codPrestacion);
            }

            // Passes the prestación's current state to the shared check below, so both entry
            // points apply the same alias rule.
            ValidarEstadoXResultado(motor, codPrestacionObjeto.CODESTADOPRESTACION, codPrestacionResultado);
        }

        public static void ValidarEstadoXResultado(Motor motor, decimal codEstadoPrestacion, decimal codPrestacionResultado)
        {
            //Obtener estado
            string strEstado;
            using (var curBd = new AuxiliosBD(motor))
            {
                // The state name is fetched only for the error message.
                strEstado = curBd.SeleccionarEstadoPrestacion(codEstadoPrestacion);
            }
            //Validar estado vs resultado
            var estadosXResultado = motor.LeerAliasNumero("PREAUXCONF", $"PREESTXRES-{codEstadoPrestacion}", "0")
                .Split(',');
            // The match is on exact text. With an alias of "3,5", result 5 passes and 7 throws. An
            // entry written as " 5" with a space would not match 5.
            if (!estadosXResultado.Contains(codPrestacionResultado.ToString()))
            {
                throw new ApplicationException("Este resultado no está permitido para el estado actual en el que se encuentra la prestación. Estado: " + strEstado);
            }

        }
        public ActoNotifAuxilio_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _auxiliosBD.ObtenerNotificacionActo(codPrestacion, codActo);
        }

        public void ActualizarNotificacionActo(ActoNotifAuxilio_MPE modelo)
        {
            _auxiliosBD.ActualizarNotificacionActo(modelo);
        }

        public List<ValidarSolicitudAuxilio_M> SeleccionarAuxiliosXNotificacion(decimal codEstadoPrestacion, decimal codEstadoNotificacion)
        {
            return _auxiliosBD.SeleccionarAuxiliosXNotificacion(codEstadoPrestacion,codEstadoNotificacion);
        }

        public List<decimal> ListaFiltroEstados(string codFiltro)
        {
            // Each comma-separated entry of the alias is converted to a decimal. A non-numeric
            // entry makes Convert.ToDecimal throw.
            var estado = CargarDatosAlias("PREAUXCONF", codFiltro).Split(',');
            var estados = estado.Select(x => Convert.ToDecimal(x)).ToList();
            return estados;
        }

        public void ActualizarNoTieneDerecho(decimal codAuxilioBeneficiario, string noTieneDerecho)
        {
            _auxiliosBD.ActualizarNoTieneDerecho(codAuxilioBeneficiario, noTieneDerecho);
        }

        public void InsertarAuxilioAsignacion(AuxilioAsignacionDet_MPE modelo)
        {
            // A null model, or one with a blank USUARIO, is skipped silently, and no row is
            // inserted.
            if (modelo == null || string.IsNullOrWhiteSpace(modelo.USUARIO))
            {
                return;
            }
            _auxiliosBD.InsertarAuxilioAsignacion(modelo);
        }

        public void ActualizarPrestacionSutanciacionRechazoPago(SolicitudAuxilio_M modelo)
        {
            _auxiliosBD.ActualizarPrestacionSutanciacionRechazoPago(modelo);
        }

        public void ActualizarSuspendido(decimal codAuxilioBeneficiario, string suspendido)
        {
            _auxiliosBD.ActualizarSuspendido(codAuxilioBeneficiario, suspendido);
        }

        public Usuario_MFM UsuariosGalbedex(string usuario)
        {
            return _auxiliosBD.UsuariosGalbedex(usuario);
        }

        public void ActualizarAuxilioAsignacion(AuxilioAsignacionDet_MPE modelo)
        {
            _auxiliosBD.ActualizarAuxilioAsignacion(modelo);
        }
        public Usuario_MH UsuariosSED(string usuario)
        {
            return _auxiliosBD.UsuariosSED(usuario);
        }

        /// <summary>
        /// Cargar filtro elementos
        /// </summary>
        /// <param name="filtro"></param>
        public void CargarFiltroEl(AuxilioFiltroViewModel filtro, UsuarioExterno_M usuarioExterno)
        {
            decimal? codSolicitante;
            // On behalf of an external user, the filter's solicitante comes from the user's
            // document number. The role check instead uses the linked employee code.
            if (usuarioExterno != null)
            {
                //Obtener datos envíados en nombre del usuario
                var usuarioExternoModel = usuarioExterno.UsuarioExterno;
                // The document number is copied only when numeric. Otherwise, CodSolicitante keeps
                // whatever value the caller set.
                if (Validar.EsNumero(usuarioExternoModel.NUMERODOCUMENTO))
                {
                    filtro.CodSolicitante = Convert.ToDecimal(usuarioExternoModel.NUMERODOCUMENTO);
                }
                //Validacion de rol teniendo en cuanta que el la solicitud es enviada en nombre de otra persona
                codSolicitante = usuarioExterno.UsuarioExternoEmpleado.CODEMPLEADO;
            }
            else
            {
                // Without an external user, the employee code becomes the solicitante and is also
                // used for the role check.
                if (Validar.EsNumero(filtro.CodEmpleado.ToString()))
                {
                    filtro.CodSolicitante = Convert.ToDecimal(filtro.CodEmpleado);
                }

                codSolicitante = filtro.CodEmpleado;
            }
            // The role check runs before the query, so a failing check leaves FiltroLista unset.
            ValidarAdministrativo(codSolicitante);
            var filtroLista = _auxiliosBD.CargarFiltro(filtro);
            // The filter object is changed in place. The caller reads the results from
            // `filtro.FiltroLista`.
            filtro.FiltroLista = filtroLista;
        }

        public bool MostrarcontrolValidarFallecimiento(decimal codPrestacion)
        {
            //Obtiene datos del auxilio
            var auxilio = SeleccionarAuxilio(codPrestacion);
            if (auxilio == null)
            {
                throw new ApplicationException("No se encontro auxilio para validar fecha de fallecimiento");
            }
            //Verifica que tipo de prestacion sea el de auxilio funerario
            if ((decimal)TipoPrestacionAuxilioEnum.AuxilioFunerario.Id != auxilio.CODSUBTIPOPRESTACION)
            {
                return false;
            }
            //Obtiene el empleado afectado por la prestacion
            var prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);
            if (prestacionInfo == null)
            {
                throw new ApplicationException("No se encontro información para validar fecha de fallecimiento");
            }

            using (var preCurBL = new PrestacionPrc(Motor))
            {
                var infoEsquema = preCurBL.AccionEsquemaPensionadosApi((int)EvbeLio.PE.Modelo.EnumAccionEsquemaPensionados.PensionadoRetiradoXFallecimiento, // the action whose result carries Vinculacion
                    new AccionEsquemaPensionados_M
                    {
                        CodTipoDocumento = prestacionInfo.CODTIPODOCUMENTO,
                        NumeroDocumento = prestacionInfo.NUMDOCUMENTO
                    });

                //Maxima fecha de vigencia
                var fechaOcurEvento = auxilio.FECHAOCURRENCIAEVENTO;
                // The retirement date from the pensioners' schema is preferred. When the event
                // date and this retirement date both exist, the vinculación lookup below is never
                // reached.
                var fechaRetiroVigencia = infoEsquema.Vinculacion?.RETIROFECHA;
                if (fechaOcurEvento != null && fechaRetiroVigencia != null)
                {
                    //Años maximos configurados
                    int maxAnios = int.Parse(this.Motor.LeerConfiguracion2EF("AUX_FCTO_YEARCTRL", "3"));
                    if (fechaOcurEvento.Value > fechaRetiroVigencia.Value.AddYears(maxAnios))
                    {
                        return true;
                    }
                    return false;
                }

                //Si no se encontro informacion en el esquema de pensionados debera consultar por fallecimiento en la info de vinculacion
                var fechaDesvinculacion = _auxiliosBD.SeleccionarVinculacion(codPrestacion)?.RETIROFECHA;
                if (fechaOcurEvento != null && fechaDesvinculacion != null)
                {
                    if (fechaOcurEvento.Value > fechaDesvinculacion.Value)
                    {
                        return true;
                    }
                }
            }
            // Also reached when either date is missing in both sources.
            return false;
        }

        public List<Usuario_MH> ListaUsuariosSED(List<string> usuarios)
        {
            return _auxiliosBD.ListaUsuariosSED(usuarios);
        }

        public decimal ObtenerFase(decimal codEstadoPrestacion)
        {
            // Entries that do not parse are skipped rather than throwing, and surrounding spaces
            // are accepted. Lists are checked in order, so a state listed in two phases gets the
            // earlier one. With the defaults, 14 gives Sustanciacion, 15 gives
            // ValidacionLiquidacionGalbedex, and 5 gives 0.
            var listaSol = Motor.LeerConfiguracion2EF("PREAUX_FASE_1", "1,2,13").Split(',')
                .Select(x => decimal.TryParse(x, out var temp) ? (decimal?)temp : null)
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToList();
            // The second list maps to Sustanciacion and is checked only after the first list.
            var listaSus = Motor.LeerConfiguracion2EF("PREAUX_FASE_2", "3,14,29,32").Split(',')
                .Select(x => decimal.TryParse(x, out var temp) ? (decimal?)temp : null)
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToList();
            // The third list maps to ValidacionLiquidacionGalbedex and is checked last.
            var listaRes = Motor.LeerConfiguracion2EF("PREAUX_FASE_3", "15,30").Split(',')
                .Select(x => decimal.TryParse(x, out var temp) ? (decimal?)temp : null)
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToList();
            if (listaSol.Contains(codEstadoPrestacion))
            {
                return (decimal)FasesEnum.ValidacionDocumentos.Id;
            }
            else if (listaSus.Contains(codEstadoPrestacion))
            {
                return (decimal)FasesEnum.Sustanciacion.Id;
            }
            else if (listaRes.Contains(codEstadoPrestacion))
            {
                return (decimal)FasesEnum.ValidacionLiquidacionGalbedex.Id;
            }
            else
            {
                // 0 marks a state that is in none of the three configured lists.
                return 0;
            }
        }
    }
}
