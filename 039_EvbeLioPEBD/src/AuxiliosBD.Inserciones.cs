/*
 * Saves benefit-case records through the shared Entity Framework context in _contexto:
 * beneficiaries, document criteria, prestaciones, auxilios, external applicants, process steps,
 * proxies, assignments and salary history. Each helper calls SaveChanges as soon as it adds or
 * edits, so its change is written immediately. Keys for beneficiaries, prestaciones, process steps
 * and salary history are set from ObtenerConsecutivo* calls just before the entity is added.
 * InsertarHistoriaSalarial and ActualizarPrestacionAuxilio open a transaction on the same context
 * and call the other helpers inside it, so their many saves are committed together or not at all.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FendaNo.Modelo.PE;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;

namespace EvbeLio.PE.BD
{
    public partial class AuxiliosBD : EVROLIN.HG.BD.BaseBD
    {
        #region Beneficiarios
        /// <summary>
        /// A CodAuxilioBeneficiario of zero means a new beneficiary, and any other value means an
        /// update of the row with that code. In both branches a numeric zero or the string "NA"
        /// from the form is stored as null. For example, CodBanco 0 gives CODBANCO null and
        /// RpteEmail "NA" gives RPTEEMAIL null, while any other value is copied unchanged.
        /// </summary>
        public void GuardarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            if (modelo.CodAuxilioBeneficiario == 0)
            {
                // The new row's key comes from ObtenerConsecutivoBeneficiario at this point and is
                // not written back into modelo, so the caller does not get the assigned code from
                // this method.
                _contexto.AuxilioBeneficiario_MPE.Add(new AuxilioBeneficiario_MPE()
                {
                    CODAUXILIOBENEFICIARIO = ObtenerConsecutivoBeneficiario(),
                    CODPRESTACION = modelo.CodPrestacion,
                    CODTIPODOCUMENTO = modelo.CodTipoDocumento,
                    NUMDOCUMENTO = modelo.NumDocumento,
                    NOMBRECOMPLETO = modelo.NombreCompleto,
                    APELLIDO1 = modelo.Apellido1,
                    APELLIDO2 = modelo.Apellido2,
                    NOMBRE1 = modelo.Nombre1,
                    NOMBRE2 = modelo.Nombre2,
                    FECHANACIMIENTO = modelo.FechaNacimiento,
                    EDAD = modelo.Edad,
                    CODPARENTESCO = modelo.CodParentesco,
                    CODBANCO = (modelo.CodBanco == 0) ? null : modelo.CodBanco,
                    CODTIPOPAGO = (modelo.CodTipoPago == 0) ? null : modelo.CodTipoPago,
                    CODCUENTATIPO = modelo.CodCuentaTipo != "NA" ? modelo.CodCuentaTipo : null,
                    NUMEROCUENTA = modelo.NumeroCuenta != "NA" ? modelo.NumeroCuenta : null,
                    RPTECODTIPODOCUMENTO = (modelo.RpteCodTipoDocumento == 0) ? null : modelo.RpteCodTipoDocumento,
                    RPTENUMDOCUMENTO = modelo.RpteNumDocumento != "NA" ? modelo.RpteNumDocumento : null,
                    RPTENOMBRECOMPLETO = modelo.RpteNombreCompleto != "NA" ? modelo.RpteNombreCompleto : null,
                    RPTEAPELLIDO1 = modelo.RpteApellido1 != "NA" ? modelo.RpteApellido1 : null,
                    RPTEAPELLIDO2 = modelo.RpteApellido2 != "NA" ? modelo.RpteApellido2 : null,
                    RPTENOMBRE1 = modelo.RpteNombre1 != "NA" ? modelo.RpteNombre1 : null,
                    RPTENOMBRE2 = modelo.RpteNombre2 != "NA" ? modelo.RpteNombre2 : null,
                    RPTENUMTARJETAPROFESIONAL = modelo.RpteNumTarjetaProfesional != "NA" ? modelo.RpteNumTarjetaProfesional : null,
                    RPTERELACION = modelo.RpteRelacion != "NA" ? modelo.RpteRelacion : null,
                    RPTEDIRECCION = modelo.RpteDireccion != "NA" ? modelo.RpteDireccion : null,
                    RPTECODCIUDAD = (modelo.RpteCodCiudad == 0) ? null : modelo.RpteCodCiudad,
                    RPTETELEFONO = modelo.RpteTelefono != "NA" ? modelo.RpteTelefono : null,
                    RPTEEMAIL = modelo.RpteEmail != "NA" ? modelo.RpteEmail : null,
                    RPTECODBANCO = (modelo.RpteCodBanco == 0) ? null : modelo.RpteCodBanco,
                    RPTECODTIPOPAGO = (modelo.RpteCodTipoPago == 0) ? null : modelo.RpteCodTipoPago,
                    RPTECODCUENTATIPO = modelo.RpteCodCuentaTipo != "NA" ? modelo.RpteCodCuentaTipo : null,
                    RPTENUMEROCUENTA = modelo.RpteNumeroCuenta != "NA" ? modelo.RpteNumeroCuenta : null,
                });
            }
            else
            {
                // If no row has this code, FirstOrDefault returns null and the update is skipped
                // without any error. SaveChanges still runs afterwards and then writes nothing.
                var bipRacion = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == modelo.CodAuxilioBeneficiario);
                if (bipRacion != null)
                {
                    bipRacion.CODPRESTACION = modelo.CodPrestacion;
                    bipRacion.CODTIPODOCUMENTO = modelo.CodTipoDocumento;
                    bipRacion.NUMDOCUMENTO = modelo.NumDocumento;
                    bipRacion.NOMBRECOMPLETO = modelo.NombreCompleto;
                    bipRacion.APELLIDO1 = modelo.Apellido1;
                    bipRacion.APELLIDO2 = modelo.Apellido2;
                    bipRacion.NOMBRE1 = modelo.Nombre1;
                    bipRacion.NOMBRE2 = modelo.Nombre2;
                    bipRacion.FECHANACIMIENTO = modelo.FechaNacimiento;
                    bipRacion.EDAD = modelo.Edad;
                    bipRacion.CODPARENTESCO = modelo.CodParentesco;
                    bipRacion.CODBANCO = (modelo.CodBanco == 0) ? null : modelo.CodBanco;
                    bipRacion.CODTIPOPAGO = (modelo.CodTipoPago == 0) ? null : modelo.CodTipoPago;
                    bipRacion.CODCUENTATIPO = modelo.CodCuentaTipo != "NA" ? modelo.CodCuentaTipo : null;
                    bipRacion.NUMEROCUENTA = modelo.NumeroCuenta != "NA" ? modelo.NumeroCuenta : null;
                    bipRacion.RPTECODTIPODOCUMENTO = (modelo.RpteCodTipoDocumento == 0) ? null : modelo.RpteCodTipoDocumento;
                    bipRacion.RPTENUMDOCUMENTO = modelo.RpteNumDocumento != "NA" ? modelo.RpteNumDocumento : null;
                    bipRacion.RPTENOMBRECOMPLETO = modelo.RpteNombreCompleto != "NA" ? modelo.RpteNombreCompleto : null;
                    bipRacion.RPTEAPELLIDO1 = modelo.RpteApellido1 != "NA" ? modelo.RpteApellido1 : null;
                    bipRacion.RPTEAPELLIDO2 = modelo.RpteApellido2 != "NA" ? modelo.RpteApellido2 : null;
                    bipRacion.RPTENOMBRE1 = modelo.RpteNombre1 != "NA" ? modelo.RpteNombre1 : null;
                    bipRacion.RPTENOMBRE2 = modelo.RpteNombre2 != "NA" ? modelo.RpteNombre2 : null;
                    bipRacion.RPTENUMTARJETAPROFESIONAL = modelo.RpteNumTarjetaProfesional != "NA" ? modelo.RpteNumTarjetaProfesional : null;
                    bipRacion.RPTERELACION = modelo.RpteRelacion != "NA" ? modelo.RpteRelacion : null;
                    bipRacion.RPTEDIRECCION = modelo.RpteDireccion != "NA" ? modelo.RpteDireccion : null;
                    bipRacion.RPTECODCIUDAD = (modelo.RpteCodCiudad == 0) ? null : modelo.RpteCodCiudad;
                    bipRacion.RPTETELEFONO = modelo.RpteTelefono != "NA" ? modelo.RpteTelefono : null;
                    bipRacion.RPTEEMAIL = modelo.RpteEmail != "NA" ? modelo.RpteEmail : null;
                    bipRacion.RPTECODBANCO = (modelo.RpteCodBanco == 0) ? null : modelo.RpteCodBanco;
                    bipRacion.RPTECODTIPOPAGO = (modelo.RpteCodTipoPago == 0) ? null : modelo.RpteCodTipoPago;
                    bipRacion.RPTECODCUENTATIPO = modelo.RpteCodCuentaTipo != "NA" ? modelo.RpteCodCuentaTipo : null;
                    bipRacion.RPTENUMEROCUENTA = modelo.RpteNumeroCuenta != "NA" ? modelo.RpteNumeroCuenta : null;
                }
            }

            // One SaveChanges serves both branches, so the insert or the field updates reach the
            // database only here.
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Expects the beneficiary to exist already. If no row matches, FirstOrDefault returns null
        /// and the first assignment throws NullReferenceException before anything is saved. Unlike
        /// the update branch of GuardarBeneficiario, this method leaves CODPRESTACION unchanged. It
        /// uses the same zero and "NA" to null mapping as GuardarBeneficiario.
        /// </summary>
        public void ActualizarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            var bipRacion = _contexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == modelo.CodAuxilioBeneficiario);
            bipRacion.CODTIPODOCUMENTO = modelo.CodTipoDocumento;
            bipRacion.NUMDOCUMENTO = modelo.NumDocumento;
            bipRacion.NOMBRECOMPLETO = modelo.NombreCompleto;
            bipRacion.APELLIDO1 = modelo.Apellido1;
            bipRacion.APELLIDO2 = modelo.Apellido2;
            bipRacion.NOMBRE1 = modelo.Nombre1;
            bipRacion.NOMBRE2 = modelo.Nombre2;
            bipRacion.FECHANACIMIENTO = modelo.FechaNacimiento;
            bipRacion.EDAD = modelo.Edad;
            bipRacion.CODPARENTESCO = modelo.CodParentesco;
            bipRacion.CODBANCO = (modelo.CodBanco == 0) ? null : modelo.CodBanco;
            bipRacion.CODTIPOPAGO = (modelo.CodTipoPago == 0) ? null : modelo.CodTipoPago;
            bipRacion.CODCUENTATIPO = modelo.CodCuentaTipo != "NA" ? modelo.CodCuentaTipo : null;
            bipRacion.NUMEROCUENTA = modelo.NumeroCuenta != "NA" ? modelo.NumeroCuenta : null;
            bipRacion.RPTECODTIPODOCUMENTO = (modelo.RpteCodTipoDocumento == 0) ? null : modelo.RpteCodTipoDocumento;
            bipRacion.RPTENUMDOCUMENTO = modelo.RpteNumDocumento != "NA" ? modelo.RpteNumDocumento : null;
            bipRacion.RPTENOMBRECOMPLETO = modelo.RpteNombreCompleto != "NA" ? modelo.RpteNombreCompleto : null;
            bipRacion.RPTEAPELLIDO1 = modelo.RpteApellido1 != "NA" ? modelo.RpteApellido1 : null;
            bipRacion.RPTEAPELLIDO2 = modelo.RpteApellido2 != "NA" ? modelo.RpteApellido2 : null;
            bipRacion.RPTENOMBRE1 = modelo.RpteNombre1 != "NA" ? modelo.RpteNombre1 : null;
            bipRacion.RPTENOMBRE2 = modelo.RpteNombre2 != "NA" ? modelo.RpteNombre2 : null;
            bipRacion.RPTENUMTARJETAPROFESIONAL = modelo.RpteNumTarjetaProfesional != "NA" ? modelo.RpteNumTarjetaProfesional : null;
            bipRacion.RPTERELACION = modelo.RpteRelacion != "NA" ? modelo.RpteRelacion : null;
            bipRacion.RPTEDIRECCION = modelo.RpteDireccion != "NA" ? modelo.RpteDireccion : null;
            bipRacion.RPTECODCIUDAD = (modelo.RpteCodCiudad == 0) ? null : modelo.RpteCodCiudad;
            bipRacion.RPTETELEFONO = modelo.RpteTelefono != "NA" ? modelo.RpteTelefono : null;
            bipRacion.RPTEEMAIL = modelo.RpteEmail != "NA" ? modelo.RpteEmail : null;
            bipRacion.RPTECODBANCO = (modelo.RpteCodBanco == 0) ? null : modelo.RpteCodBanco;
            bipRacion.RPTECODTIPOPAGO = (modelo.RpteCodTipoPago == 0) ? null : modelo.RpteCodTipoPago;
            bipRacion.RPTECODCUENTATIPO = modelo.RpteCodCuentaTipo != "NA" ? modelo.RpteCodCuentaTipo : null;
            bipRacion.RPTENUMEROCUENTA = modelo.RpteNumeroCuenta != "NA" ? modelo.RpteNumeroCuenta : null;

            _contexto.SaveChanges();
        }
        #endregion

        #region DocCriterios
        /// <summary>
        /// Adds the caller's entity as it is and saves it at once. No key is assigned here and no
        /// duplicate check is made.
        /// </summary>
        public void InsertarDocumentoCriterio(PresDocAuxCriterio_MPE modelo)
        {
            _contexto.PresDocAuxCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }
        #endregion

        #region Inserciones

        //Insertar Prestacion
        private void Insertar(Prestacion_MPE modelo)
        {
            // The key and the creation time are set here and replace any values the caller put in
            // modelo. FECHACREACION uses DateTime.Now, which is the server's local time.
            modelo.CODPRESTACION = ObtenerConsecutivoPrestacion();
            modelo.FECHACREACION = DateTime.Now;
            _contexto.Prestacion_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        //Insertar PrestacionInfo
        private void InsertarPrestacionInfo(PrestacionInfo_MPE modelo)
        {
            // The entity is added and saved unchanged. No key or date is set here.
            _contexto.PrestacionInfo_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        //Insertar Auxilio
        private void InsertarAuxilio(Auxilio_MPE modelo)
        {
            // Only FECHAESTADO is stamped here. CODPRESTACION is not assigned in this method, so
            // it must arrive already set on modelo.
            modelo.FECHAESTADO = DateTime.Now;
            _contexto.Auxilio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        //Insertar Solicitante
        private void InsertarSolicitante(AuxilioSolicitanteExterno_MPE modelo)
        {
            _contexto.AuxilioSolicitanteExterno_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        //Insertar un registro adicional en proceso prestación
        private void InsertarProcesoPrestacion(ProcesoPrestacionAuxilio_MPE modelo)
        {
            // Every new step gets a fresh key, starts in the EnProceso state and is stamped with
            // the current time and Motor.Certificado.Usuario. Any state, date or user the caller
            // put in modelo is overwritten.
            modelo.CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion();
            modelo.CODESTADOPASO = (decimal)EstadoPasoAuxilioEnum.EnProceso.Id;
            modelo.FECHACREA = DateTime.Now;
            modelo.USUARIOCREA = Motor.Certificado.Usuario;
            _contexto.ProcesoPrestacionAuxilio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        //Insertar Apoderado
        private void InsertarAuxilioApoderado(AuxilioApoderado_MPE modelo)
        {
            // Only the listed properties are copied into a new entity, and that new entity is the
            // one added. Any other property of modelo is not carried over, and modelo itself is
            // not attached to the context.
            AuxilioApoderado_MPE apoder = new AuxilioApoderado_MPE
            {
                CODPRESTACION = modelo.CODPRESTACION,
                APELLIDO1 = modelo.APELLIDO1,
                APELLIDO2 = modelo.APELLIDO2,
                NOMBRE1 = modelo.NOMBRE1,
                NOMBRE2 = modelo.NOMBRE2,
                CODTIPODOCUMENTO = modelo.CODTIPODOCUMENTO,
                NUMDOCUMENTO = modelo.NUMDOCUMENTO,
                NUMTARJETAPROFESIONAL = modelo.NUMTARJETAPROFESIONAL,
                NOESABOGADORELACION = modelo.NOESABOGADORELACION,
                DIRECCION = modelo.DIRECCION,
                CODCIUDAD = modelo.CODCIUDAD,
                TELEFONO = modelo.TELEFONO,
                EMAIL = modelo.EMAIL
            };
            _contexto.AuxilioApoderado_MPE.Add(apoder);
            _contexto.SaveChanges();
        }

        public void InsertarAuxilioAsignacion(AuxilioAsignacionDet_MPE modelo)
        {
            // An assignment that already exists for this prestación and assignment code is ignored
            // without an error. In that case nothing is added and SaveChanges is not called.
            bool existe = ExisteAuxilioAsignacion(modelo.CODPRESTACION, modelo.CODAUXILIOASIGNACION);
            if (!existe)
            {
                _contexto.AuxilioAsignacionDet_MPE.Add(modelo);
                _contexto.SaveChanges();
            }
        }

        public void InsertarHistoriaSalarial(List<HistoriaSalarialAuxilio_MPE> items, decimal codPrestacion)
        {
            // If any step throws before Commit, disposing the uncommitted transaction rolls back
            // every row already saved in this loop and the flag change.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                #region Consulta
                // The record returned here is updated at the end of the method, and its
                // CODPRESTACION is stamped onto every item.
                var prestacion = SeleccionarAuxilio(codPrestacion);
                #endregion

                foreach (var item in items)
                {
                    #region Guardar
                    // This value replaces whatever CODPRESTACION the caller set on each item.
                    item.CODPRESTACION = prestacion.CODPRESTACION;
                    // A new key is requested for each item. Each item is saved before the next key
                    // is requested, so every key is drawn after the previous row has been written
                    // within this transaction.
                    item.CODHISTORIASALARIAL = ObtenerConsecutivoHistoriaSalarial();
                    _contexto.HistoriaSalarialAuxilio_MPE.Add(item);
                    _contexto.SaveChanges();
                    #endregion
                }
                // The prestación is marked "S" even when items is empty, because this line runs
                // after the loop whatever the list contains.
                prestacion.HISTORIASALARIAL = "S";
                _contexto.SaveChanges();
                transaccion.Commit();
            }
        }

        /// <summary>
        /// Runs a state change and its optional follow-up steps in one transaction. When
        /// cambiarEstadoPrestacion is true, auxilio, procesoPrestacion and asignacion must all be
        /// non-null, because each is dereferenced. The flags and codActo choose which optional
        /// steps run.
        /// </summary>
        public void ActualizarPrestacionAuxilio(Auxilio_MPE auxilio, ProcesoPrestacionAuxilio_MPE procesoPrestacion, AuxilioAsignacionDet_MPE asignacion, decimal codProcesoPrestacion,
            bool actualizarCronograma = false, bool actualizarMensajePago = false, bool cambiarEstadoPrestacion = true, decimal? codAuxilioBeneficiario = null, bool insertarNotificacion = false, decimal? codActo = null, bool asociarActoYProceso = false,
            decimal? codEstadoPago = null, string cronograma = null, string mensajePago = null)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // With cambiarEstadoPrestacion false, the auxilio and the process steps are left
                // untouched. Only the schedule update and the optional act steps run.
                if (cambiarEstadoPrestacion)
                {
                    ActualizarAuxilio(auxilio);
                    // This call must come before InsertarProcesoPrestacion. That method overwrites
                    // procesoPrestacion.CODESTADOPASO with EnProceso, so the state passed here to
                    // the step codProcesoPrestacion is read while it still holds the caller's
                    // value.
                    ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO, "");

                    procesoPrestacion.CODPRESTACION = auxilio.CODPRESTACION;
                    // The same object is reused as the new step. After this call its
                    // CODPROCESOPRESTACION holds the new step's key, and that key is the one later
                    // passed to AsociarActoYProceso.
                    InsertarProcesoPrestacion(procesoPrestacion);

                    // An assignment is recorded only when a user is set on it.
                    // InsertarAuxilioAsignacion then skips it if it already exists.
                    if (asignacion.USUARIO != null)
                        InsertarAuxilioAsignacion(asignacion);
                }

                // Always called. The actualizarCronograma and actualizarMensajePago flags are
                // passed along with the values, so they decide what this call changes.
                ActualizarAuxilioCronograma(auxilio.CODPRESTACION, cronograma, mensajePago, codAuxilioBeneficiario, actualizarCronograma, actualizarMensajePago, codEstadoPago);

                // A notification needs both the flag and an act code. With only one of the two,
                // nothing is inserted.
                if (insertarNotificacion && codActo != null)
                {
                    InsertarNotificacionActo(auxilio.CODPRESTACION, (decimal)codActo);
                }

                // When cambiarEstadoPrestacion is false, no new step is created. The key used here
                // is then whatever CODPROCESOPRESTACION the caller supplied, and the association
                // is skipped if that key is null.
                if (asociarActoYProceso && codActo != null && procesoPrestacion?.CODPROCESOPRESTACION != null)
                    AsociarActoYProceso(auxilio.CODPRESTACION, (decimal)codActo, (decimal)procesoPrestacion.CODPROCESOPRESTACION);

                // All the SaveChanges calls made by the helpers above belong to this transaction.
                // An exception before this line leaves none of them committed once the using block
                // disposes the transaction.
                transaccion.Commit();
            }
        }

        #endregion "Inserciones"
    }
}
