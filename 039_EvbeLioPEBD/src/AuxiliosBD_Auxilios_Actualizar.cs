/*
 * Update operations for auxilio prestaciones, their beneficiaries, documents and assignments,
 * working on the shared context `_contexto`. Each method loads one tracked row by key with
 * FirstOrDefault, copies values onto it and calls SaveChanges. The cronograma methods send their
 * changes either to a beneficiary row or to the auxilio row, depending on codAuxilioBeneficiario.
 * ActualizarPrestacionAuxilio runs several private updates and inserts inside one database
 * transaction, so their individual SaveChanges calls become permanent only when it commits.
 */
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using FendaNo.Modelo.PE;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;

namespace EvbeLio.PE.BD
{
    public partial class AuxiliosBD : BaseBD
    {
        /// <summary>
        /// Actualiza el auxilio o beneficiario con código del cronograma calculado
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="cronograma"></param>
        ///  <param name="mensajePago"></param>
        /// <param name="codAuxilioBeneficiario"></param>
        public void ActualizarAuxilioCronograma(decimal codPrestacion, string cronograma, string mensajePago, decimal? codAuxilioBeneficiario, bool actualizarCronograma = false, bool actualizarMensajePago = false, decimal? codEstadoPago = null)
        {
            // A null or -1 codAuxilioBeneficiario targets the auxilio row found by codPrestacion;
            // any other value targets that beneficiary and ignores codPrestacion, e.g. 15 updates
            // beneficiary 15 only.
            if (codAuxilioBeneficiario.HasValue && codAuxilioBeneficiario.Value != -1)
            {
                var auxilioBeneficiario = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
                // When no row matches, nothing is written and no error is raised.
                if (auxilioBeneficiario != null)
                {
                    //Se actualiza el valor de estadopago
                    if (actualizarCronograma) auxilioBeneficiario.CRONOGRAMA = cronograma;
                    if (actualizarMensajePago) auxilioBeneficiario.MENSAJEPAGO = mensajePago;
                    // The payment state is written unconditionally, so the default codEstadoPago
                    // of null clears any stored state; FECHAESTADO records when that happened.
                    auxilioBeneficiario.CODESTADOPAGO = codEstadoPago;
                    auxilioBeneficiario.FECHAESTADO = DateTime.Now;
                    _contexto.SaveChanges();
                }
            }
            else
            {
                // The auxilio branch changes only cronograma and message and ignores
                // codEstadoPago; with both flags false it saves with nothing changed.
                var auxilio = _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                if (auxilio != null)
                {
                    if (actualizarCronograma) auxilio.CRONOGRAMA = cronograma;
                    if (actualizarMensajePago) auxilio.MENSAJEPAGO = mensajePago;
                    _contexto.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Shorter overload with the same null/-1 routing: it always writes the cronograma and
        /// leaves message and payment state untouched.
        /// </summary>
        public void ActualizarAuxilioCronograma(decimal codPrestacion, string cronograma, decimal? codAuxilioBeneficiario)
        {
            if (codAuxilioBeneficiario.HasValue && codAuxilioBeneficiario.Value != -1)
            {
                var auxilioBeneficiario = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
                if (auxilioBeneficiario != null)
                {
                    auxilioBeneficiario.CRONOGRAMA = cronograma;
                    _contexto.SaveChanges();
                }
            }
            else
            {
                var auxilio = _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                if (auxilio != null)
                {
                    auxilio.CRONOGRAMA = cronograma;
                    _contexto.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Copies cronograma and/or message from an already loaded auxilio onto one beneficiary and
        /// sets its payment state and date like the public overload; auxilio is read only when a
        /// flag is true.
        /// </summary>
        private void ActualizarBeneficiario(Auxilio_MPE auxilio, decimal codAuxilioBeneficiario, decimal? codEstadoPago = null,
            bool actualizarCronograma = false, bool actualizarMensajePago = false)
        {
            var auxilioBeneficiario = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
            //Se actualiza el valor de estadopago
            
            if (auxilioBeneficiario != null)
            {
                if (actualizarCronograma) auxilioBeneficiario.CRONOGRAMA = auxilio.CRONOGRAMA;
                if (actualizarMensajePago) auxilioBeneficiario.MENSAJEPAGO = auxilio.MENSAJEPAGO;
                auxilioBeneficiario.CODESTADOPAGO = codEstadoPago;
                auxilioBeneficiario.FECHAESTADO = DateTime.Now;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        ///     Actualiza la prestación auxilio seleccionada
        /// </summary>
        /// <param name="auxilio"></param>
        /// <param name="prestacionInfo"></param>
        /// <param name="procesoPrestacion"></param>
        /// <param name="solicitante"></param>
        /// <param name="apoderado"></param>
        public void ActualizarPrestacionAuxilio(Auxilio_MPE auxilio, PrestacionInfo_MPE prestacionInfo, ProcesoPrestacionAuxilio_MPE procesoPrestacion, AuxilioSolicitanteExterno_MPE solicitante, AuxilioApoderado_MPE apoderado, AuxilioAsignacionDet_MPE asignacion, decimal codProcesoPrestacion)
        {
            // Every helper below saves inside this transaction; if any step throws before Commit,
            // disposing the uncommitted transaction rolls back the writes already made.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                ActualizarPrestacionInfo(prestacionInfo);
                // solicitante is dereferenced without a null check, so callers must pass an
                // instance; it is updated only when it has a document number and the auxilio's
                // subtype is in the third-party list.
                if (solicitante.NUMDOCUMENTO != null && TipoPrestacionAuxilioEnum.ListaParaTerceros().Contains(auxilio.CODSUBTIPOPRESTACION))
                {
                    ActualizarAuxilioSolicitanteExterno(solicitante);
                }
                // The apoderado is inserted as a new row, not updated, whenever it carries a
                // document number.
                if (apoderado != null && apoderado.NUMDOCUMENTO != null)
                {
                    InsertarAuxilioApoderado(apoderado);
                }

                // The auxilio is saved before the process step changes, so both use the same
                // CODPRESTACION key.
                ActualizarAuxilio(auxilio);
                // The existing step row codProcesoPrestacion receives the new step state, and the
                // new step record inserted next carries the same CODESTADOPASO.
                ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO);
                // Links the new process step to the auxilio before inserting it.
                procesoPrestacion.CODPRESTACION = auxilio.CODPRESTACION;
                InsertarProcesoPrestacion(procesoPrestacion);

                if(asignacion != null) InsertarAuxilioAsignacion(asignacion);

                // Nothing from the steps above persists until this line runs.
                transaccion.Commit();
            }
        }

        public void ActualizarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            // The selected criterion row is used directly, so one must exist for these four keys.
            var docAuxCriterio = SeleccionarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase);
            docAuxCriterio.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        public void ActualizarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // A matching document for the prestación and type must exist, since the result is
            // assigned without a null check.
            var prestacionDocumento = _contexto.PrestacionDocAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            prestacionDocumento.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }

        public void ActualizarUsuarioAsignado(decimal codPrestacion, decimal codAuxilioAsignacion, string usuarioAsignado)
        {
            // Checking existence first turns a missing assignment into an ApplicationException
            // rather than a null dereference.
            var existe = ExisteAuxilioAsignacion(codPrestacion, codAuxilioAsignacion);
            if (!existe) throw new ApplicationException($"No se encuentra asignación registrada");
            var actualAsignacion = ObtenerActualAsignacion(codPrestacion, codAuxilioAsignacion);
            actualAsignacion.USUARIO = usuarioAsignado;
            actualAsignacion.FECHA = DateTime.Now;
            // The user who made the change comes from the current certificate, while USUARIO holds
            // the newly assigned user.
            actualAsignacion.QUIEN = Motor.Certificado.Usuario;
            _contexto.SaveChanges();
        }

        public void LimpiarCriterios(PresDocAuxCriterio_MPE modelo)
        {
            // Removes the criterion matching all four key fields; when none matches the call does
            // nothing.
            var docAuxCriterio = SeleccionarDocAuxCriterio(modelo.CODPRESTACION,modelo.CODTIPODOCUMENTOPRE,modelo.CODCRITERIODOCUMENTO,modelo.FASE);
            if(docAuxCriterio != null)
            {
                _contexto.PresDocAuxCriterio_MPE.Remove(docAuxCriterio);
                _contexto.SaveChanges();
            }
        }

        public void PorcentajeBeneficiario(decimal codBeneficiario,decimal porcentaje)
        {
            // Sets the payment percentage directly; the beneficiary must exist.
            var beneficiario = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x=> x.CODAUXILIOBENEFICIARIO == codBeneficiario);
            beneficiario.PORCENTAJEPAGO = porcentaje;
            _contexto.SaveChanges();
        }
        #region Private

        /// <summary>
        /// Only age, bank, account type, account number and email are overwritten; null values in
        /// the model replace stored ones.
        /// </summary>
        private void ActualizarPrestacionInfo(PrestacionInfo_MPE modelo)
        {
            var prestacion = _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);

            prestacion.EDAD = modelo.EDAD;
            prestacion.CODBANCO = modelo.CODBANCO;
            prestacion.CODCUENTATIPO = modelo.CODCUENTATIPO;
            prestacion.NUMEROCUENTA = modelo.NUMEROCUENTA;
            prestacion.EMAIL = modelo.EMAIL;


            _contexto.SaveChanges();
        }

        /// <summary>
        /// Copies the model's editable fields onto the stored auxilio, the row must exist.
        /// </summary>
        private void ActualizarAuxilio(Auxilio_MPE modelo)
        {
            var auxilio = _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);

            //Sin fecha de ocurrencia del evento en enfermedad profesional se toma la fecha del dictamen
            if (!auxilio.FECHAOCURRENCIAEVENTO.HasValue &&
                auxilio.CODSUBTIPOPRESTACION == (decimal)TipoPrestacionAuxilioEnum.AuxilioEnfermedadProfesional.Id)
                auxilio.FECHAOCURRENCIAEVENTO = modelo.FECHADICTAMEN;
            else
                auxilio.FECHAOCURRENCIAEVENTO = modelo.FECHAOCURRENCIAEVENTO;

            auxilio.FECHADICTAMEN = modelo.FECHADICTAMEN;
            auxilio.CODPROCESOPASO = modelo.CODPROCESOPASO;
            auxilio.CODESTADOPRESTACION = modelo.CODESTADOPRESTACION;
            auxilio.FECHAESTADO = DateTime.Now;
            auxilio.NUMRADICADO = modelo.NUMRADICADO;
            auxilio.FECHARADICADO = modelo.FECHARADICADO;
            auxilio.VALORGASTOS = modelo.VALORGASTOS;
            auxilio.CODCAUSAFALLECIMIENTO = modelo.CODCAUSAFALLECIMIENTO;
            auxilio.DISMININUCIONCAPLAB = modelo.DISMININUCIONCAPLAB;

            // These three fields are filled once and then kept; FECHAINICIOSOLICITUD takes the
            // current time, not the model's value, on the first call.
            if (!auxilio.FECHAINICIOSOLICITUD.HasValue)
                auxilio.FECHAINICIOSOLICITUD = DateTime.Now;
            if (!auxilio.FECHAPRESCRIPCION.HasValue)
                auxilio.FECHAPRESCRIPCION = modelo.FECHAPRESCRIPCION;
            if (!auxilio.MESCODPRESPEN.HasValue)
                auxilio.MESCODPRESPEN = modelo.MESCODPRESPEN;

            _contexto.SaveChanges();
        }

        private void ActualizarAuxilioSolicitanteExterno(AuxilioSolicitanteExterno_MPE modelo)
        {

            // The first external applicant found for the prestación is updated; it must exist.
            var auxilioSolicitante = _contexto.AuxilioSolicitanteExterno_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);

            auxilioSolicitante.PERSONA = modelo.PERSONA;
            auxilioSolicitante.RAZONSOCIAL = modelo.RAZONSOCIAL;
            auxilioSolicitante.DIRECCION = modelo.DIRECCION;
            auxilioSolicitante.CODCIUDAD = modelo.CODCIUDAD;
            auxilioSolicitante.EMAIL = modelo.EMAIL;
            auxilioSolicitante.TELEFONO = modelo.TELEFONO;
            auxilioSolicitante.CODPARENTESCO = modelo.CODPARENTESCO;

            _contexto.SaveChanges();

        }

        /// <summary>
        /// usuarioActualiza defaults to empty, in which case the certificate user is recorded as
        /// the modifier.
        /// </summary>
        private void ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso, string usuarioActualiza = "")
        {
            // The process step row must exist, since its fields are assigned without a null check.
            var procesoPrestacion = _contexto.ProcesoPrestacionAuxilio_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            procesoPrestacion.CODESTADOPASO = codEstadoPaso;
            procesoPrestacion.FECHAMODIFICA = DateTime.Now;
            procesoPrestacion.USUARIOMODIFICA = string.IsNullOrWhiteSpace(usuarioActualiza) ? Motor.Certificado.Usuario : usuarioActualiza;
            _contexto.SaveChanges();
        }


        #endregion
    }
}
