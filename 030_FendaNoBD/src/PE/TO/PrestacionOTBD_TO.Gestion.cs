/*
 * Persists changes to prestación records and their related rows through the shared _contexto
 * Entity Framework context. Each public method does one insert or one read-modify-write and
 * commits at once with SaveChanges, so every call is saved on its own. The Guardar methods choose
 * between insert and update by first checking whether a row with the same CODPRESTACION already
 * exists. Status, radicado and prestación updates come in three parallel variants (Ces, Pen, Aux).
 * Each variant loads its record through the matching Seleccionar method and then overwrites the
 * listed fields. Timestamps come from DateTime.Now, the local clock of the machine running the
 * code.
 */
using System;
using System.Data.Common;
using System.Linq;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.SqlServer;
using FendaNo.Comun;
using FendaNo.BD.Contexto.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class PrestacionOTBD_TO : BaseBD
    {
        /// <summary>
        /// Returns the detail row matching both codes, or null when none exists; if several rows
        /// match, FirstOrDefault returns only the first.
        /// </summary>
        public FendaNo.Modelo.PE.TO.PresOTAsignacionDet_MPE_TO SeleccionarAsignaDte(decimal codPrestacion, decimal codAsignacion)
        {
            return _contexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
        }
        #region asignacion av 
        /// <summary>
        /// Adds a new detail row stamped with the current local time without checking whether the
        /// same pair of codes is already stored; ActualizarAsignacionDte is the counterpart for an
        /// existing pair.
        /// </summary>
        public void InsertarAsignacionDte(decimal codPrestacion, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            Modelo.PE.TO.PresOTAsignacionDet_MPE_TO objeto = new Modelo.PE.TO.PresOTAsignacionDet_MPE_TO
            {
                CODPRESTACION = codPrestacion,
                CODASIGNACION = codAsignacion,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna,
            };

            _contexto.PresOTAsignacionDet_MPE.Add(objeto);
            _contexto.SaveChanges();
        }

        public void ActualizarAsignacionDte(decimal codPrestacion, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            // Precondition: a row with both codes must exist, because when FirstOrDefault returns
            // null the next assignment throws NullReferenceException and nothing is saved.
            var prestacion = _contexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
            // The two key codes are left as they are; only the timestamp and the two user fields
            // are refreshed.
            prestacion.FECHA = DateTime.Now;
            prestacion.USUARIO = usuario;
            prestacion.USUARIOASIGNA = usuarioAsigna;

            _contexto.SaveChanges();

        }
        #endregion

        #region asignacion prestacion rep
        /// <summary>
        /// Upsert keyed on CODPRESTACION alone, so a second call for the same prestación updates
        /// the stored representative instead of adding another row.
        /// </summary>
        public void GuardarRepresentante(FendaNo.Modelo.PE.TO.PrestacionOTRepresenta_MPE_TO representante)
        {
            var prestacion = _contexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION == representante.CODPRESTACION);

            if (prestacion != null)
                ActualizarRepresentante(representante);
            else
                InsertarRepresentante(representante);
        }

        public void InsertarRepresentante(FendaNo.Modelo.PE.TO.PrestacionOTRepresenta_MPE_TO representante)
        {
            // Adds the given object as it is, so its key and every field come from the caller.
            _contexto.PrestacionOTRepresenta_MPE.Add(representante);
            _contexto.SaveChanges();
        }

        public void ActualizarRepresentante(FendaNo.Modelo.PE.TO.PrestacionOTRepresenta_MPE_TO representante)
        {
            // The lookup is repeated here, so a direct call needs an existing row or it throws.
            // The passed object is never attached; its fields are copied onto the stored row, and
            // any property not listed below keeps its stored value.
            var prestacion = _contexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION == representante.CODPRESTACION);
            prestacion.NOMBRE1 = representante.NOMBRE1;
            prestacion.NOMBRE2 = representante.NOMBRE2;
            prestacion.APELLIDO1 = representante.APELLIDO1;
            prestacion.APELLIDO2 = representante.APELLIDO2;
            prestacion.NUMDOCUMENTO = representante.NUMDOCUMENTO;
            prestacion.CODTIPODOCUMENTO = representante.CODTIPODOCUMENTO;
            prestacion.CODPARENTESCO = representante.CODPARENTESCO;
            prestacion.NUMTARJETAPROFESIONAL = representante.NUMTARJETAPROFESIONAL;
            prestacion.MOVIL = representante.MOVIL;
            prestacion.TELEFONO = representante.TELEFONO;
            prestacion.EMAIL = representante.EMAIL;
            prestacion.ESAPODERADO = representante.ESAPODERADO;

            _contexto.SaveChanges();

        }
        #endregion

        #region asginacion fallo

        /// <summary>
        /// Same upsert pattern as GuardarRepresentante, applied to the ruling row of the
        /// prestación.
        /// </summary>
        public void GuardarFalloOT(FendaNo.Modelo.PE.TO.PrestacionOTFallo_MPE_TO fallo)
        {
            var prestacion = _contexto.PrestacionOTFallo_MPE.FirstOrDefault(x => x.CODPRESTACION == fallo.CODPRESTACION);

            if (prestacion != null)
                ActualizarFalloOT(fallo);
            else
                InsertarFalloOT(fallo);
        }

        public void InsertarFalloOT(FendaNo.Modelo.PE.TO.PrestacionOTFallo_MPE_TO fallo)
        {
            _contexto.PrestacionOTFallo_MPE.Add(fallo);
            _contexto.SaveChanges();
        }

        public void ActualizarFalloOT(FendaNo.Modelo.PE.TO.PrestacionOTFallo_MPE_TO fallo)
        {
            // Copies the thirteen listed fields. APLICAVALORCOSTAS is not among them, so only the
            // overload below changes it.
            var prestacion = _contexto.PrestacionOTFallo_MPE.FirstOrDefault(x => x.CODPRESTACION == fallo.CODPRESTACION);

            prestacion.JUZGADO = fallo.JUZGADO;
            prestacion.NUMPROCESO = fallo.NUMPROCESO;
            prestacion.FECHAEJECUTORIA = fallo.FECHAEJECUTORIA;
            prestacion.CODTIPODOCUMENTODEMTE = fallo.CODTIPODOCUMENTODEMTE;
            prestacion.NOMBRE1DEMTE = fallo.NOMBRE1DEMTE;
            prestacion.NOMBRE2DEMTE = fallo.NOMBRE2DEMTE;
            prestacion.APELLIDO1DEMTE = fallo.APELLIDO1DEMTE;
            prestacion.APELLIDO2DEMTE = fallo.APELLIDO2DEMTE;
            prestacion.NUMDOCUMENTODEMTE = fallo.NUMDOCUMENTODEMTE;
            prestacion.FECHACUMPLIMIENTO = fallo.FECHACUMPLIMIENTO;
            prestacion.FECHAMANDAMIENTO = fallo.FECHAMANDAMIENTO;
            prestacion.CODINSTANCIA = fallo.CODINSTANCIA;
            prestacion.FECHAINSTANCIA = fallo.FECHAINSTANCIA;

            _contexto.SaveChanges();

        }
        /// <summary>
        /// Overload keyed by an explicit code rather than fallo.CODPRESTACION. It writes only the
        /// two dates and APLICAVALORCOSTAS. When no row exists it does nothing and returns quietly,
        /// whereas the other overload throws.
        /// </summary>
        public void ActualizarFalloOT(decimal codPrestacion, FendaNo.Modelo.PE.TO.PrestacionOTFallo_MPE_TO fallo)
        {
            var prestacion = _contexto.PrestacionOTFallo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacion != null)
            {
                prestacion.FECHAEJECUTORIA = fallo.FECHAEJECUTORIA;
                prestacion.FECHAMANDAMIENTO = fallo.FECHAMANDAMIENTO;
                prestacion.APLICAVALORCOSTAS = fallo.APLICAVALORCOSTAS;
                _contexto.SaveChanges();
            }

        }
        #endregion

        /// <summary>
        /// The state code is always replaced and FECHAESTADO always restamped. Each flag decides
        /// whether its string is written. For example, actualizarMensajePago true with mensajePago
        /// null clears MENSAJEPAGO, while leaving the flag false keeps the stored value whatever
        /// string is passed.
        /// </summary>
        public void ActualizarEstadoCes(Modelo.PE.TO.PrestacionOTCes_MPE_TO prestacion, bool actualizarMensajePago = false, bool actualizarCronograma = false, string mensajePago = null, string cronograma = null)
        {
            var modelo = SeleccionarPrestacionCes(prestacion.CODPRESTACION);
            modelo.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
            modelo.FECHAESTADO = DateTime.Now;
            if (actualizarCronograma) modelo.CRONOGRAMA = cronograma;
            if (actualizarMensajePago) modelo.MENSAJEPAGO = mensajePago;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Same steps as ActualizarEstadoCes, applied to the record loaded by
        /// SeleccionarPrestacionPen.
        /// </summary>
        public void ActualizarEstadoPen(Modelo.PE.TO.PrestacionOTPen_MPE_TO prestacion, bool actualizarMensajePago = false, bool actualizarCronograma = false, string mensajePago = null, string cronograma = null)
        {
            var modelo = SeleccionarPrestacionPen(prestacion.CODPRESTACION);
            modelo.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
            modelo.FECHAESTADO = DateTime.Now;
            if (actualizarCronograma) modelo.CRONOGRAMA = cronograma;
            if (actualizarMensajePago) modelo.MENSAJEPAGO = mensajePago;

            _contexto.SaveChanges();
        }


        /// <summary>
        /// Same steps as ActualizarEstadoCes, applied to the record loaded by
        /// SeleccionarPrestacionAux.
        /// </summary>
        public void ActualizarEstadoAux(Modelo.PE.TO.PrestacionOTAux_MPE_TO prestacion, bool actualizarMensajePago = false, bool actualizarCronograma = false, string mensajePago = null, string cronograma = null)
        {
            var modelo = SeleccionarPrestacionAux(prestacion.CODPRESTACION);
            modelo.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
            modelo.FECHAESTADO = DateTime.Now;
            if (actualizarCronograma) modelo.CRONOGRAMA = cronograma;
            if (actualizarMensajePago) modelo.MENSAJEPAGO = mensajePago;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Loads the process-step record through ProcesoPrestacion and replaces its step state.
        /// </summary>
        public void ActualizarEstadoProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso, string usuarioPagoGALBEDEX = null)
        {
            var modelo = ProcesoPrestacion(codProcesoPrestacion);
            modelo.CODESTADOPASO = codEstadoPaso;
            modelo.FECHAMODIFICACION = DateTime.Now;
            // Falls back to Motor.Usuario only when usuarioPagoGALBEDEX is null; an empty string
            // is not null and is stored as given.
            modelo.USUARIOMODIFICACION = usuarioPagoGALBEDEX ?? Motor.Usuario;

            _contexto.SaveChanges();
        }



        /// <summary>
        /// Copies only the radicado number and date; the state and every other field stay
        /// untouched.
        /// </summary>
        public void ActualizarRadicadoCes(Modelo.PE.TO.PrestacionOTCes_MPE_TO prestacion)
        {
            var modelo = SeleccionarPrestacionCes(prestacion.CODPRESTACION);
            modelo.NUMERORADICADO = prestacion.NUMERORADICADO;
            modelo.FECHARADICADO = prestacion.FECHARADICADO;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Pen variant of ActualizarRadicadoCes, with the same two fields.
        /// </summary>
        public void ActualizarRadicadoPen(Modelo.PE.TO.PrestacionOTPen_MPE_TO prestacion)
        {
            var modelo = SeleccionarPrestacionPen(prestacion.CODPRESTACION);
            modelo.NUMERORADICADO = prestacion.NUMERORADICADO;
            modelo.FECHARADICADO = prestacion.FECHARADICADO;
            _contexto.SaveChanges();
        }


        /// <summary>
        /// Aux variant of ActualizarRadicadoCes, with the same two fields.
        /// </summary>
        public void ActualizarRadicadoAux(Modelo.PE.TO.PrestacionOTAux_MPE_TO prestacion)
        {
            var modelo = SeleccionarPrestacionAux(prestacion.CODPRESTACION);
            modelo.NUMERORADICADO = prestacion.NUMERORADICADO;
            modelo.FECHARADICADO = prestacion.FECHARADICADO;
            _contexto.SaveChanges();
        }



        /// <summary>
        /// Builds the next observation key by hand as the current maximum plus one, then inserts
        /// the row stamped with Motor.Usuario and the local time.
        /// </summary>
        public void InsertarObservacion(decimal codPrestacion, string observacion)
        {
            decimal maxCod = 0;
            // The Any check avoids calling Max on an empty table, which throws for a non-nullable
            // decimal. With no rows maxCod stays 0 and the new key is 1; with a stored maximum of
            // 41 the new key is 42. The two reads are separate queries.
            maxCod = _contexto.PrestacionObs_MPE.Any() ? _contexto.PrestacionObs_MPE.Max(x => x.CODPRESTACIONOBS) : default;

            Modelo.PE.TO.PrestacionObs_MPE_TO objeto = new Modelo.PE.TO.PrestacionObs_MPE_TO()
            {
                CODPRESTACIONOBS = ++maxCod,
                CODPRESTACION = codPrestacion,
                OBSERVACION = observacion,
                USUARIO = Motor.Usuario,
                FECHA = DateTime.Now
            };

            _contexto.PrestacionObs_MPE.Add(objeto);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Copies the reference, motive, description, bank-account and alternate-email fields onto
        /// the loaded Ces record; state, radicado and payment fields are left as stored.
        /// </summary>
        public void ActualizarPrestacionCes(Modelo.PE.TO.PrestacionOTCes_MPE_TO prestacion, decimal? valorPago = null)
        {
            var modelo = SeleccionarPrestacionCes(prestacion.CODPRESTACION);

            modelo.CODPRESTACIONREF = prestacion.CODPRESTACIONREF;
            modelo.NUMERORADICADOREF = prestacion.NUMERORADICADOREF;
            modelo.FECHARADICADOREF = prestacion.FECHARADICADOREF;
            modelo.NUMEROACTOREF = prestacion.NUMEROACTOREF;
            modelo.FECHAACTOREF = prestacion.FECHAACTOREF;
            modelo.FECHANOTIFICACIONREF = prestacion.FECHANOTIFICACIONREF;
            modelo.CODMOTIVO = prestacion.CODMOTIVO;
            modelo.DESCRIPCION = prestacion.DESCRIPCION;
            modelo.NUMCUENTA = prestacion.NUMCUENTA;
            modelo.CODBANCO = prestacion.CODBANCO;
            modelo.CODCUENTATIPO = prestacion.CODCUENTATIPO;
            modelo.EMAILALTERNO = prestacion.EMAILALTERNO;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Copies the same twelve fields as the Ces variant plus five Pen-only fields: monthly
        /// value, its status, linkage reference, work-capacity percentage and assessment date.
        /// </summary>
        public void ActualizarPrestacionPen(Modelo.PE.TO.PrestacionOTPen_MPE_TO prestacion, bool esFallo = false, decimal? valorPago = null)
        {
            var modelo = SeleccionarPrestacionPen(prestacion.CODPRESTACION);

            modelo.CODPRESTACIONREF = prestacion.CODPRESTACIONREF;
            modelo.NUMERORADICADOREF = prestacion.NUMERORADICADOREF;
            modelo.FECHARADICADOREF = prestacion.FECHARADICADOREF;
            modelo.NUMEROACTOREF = prestacion.NUMEROACTOREF;
            modelo.FECHAACTOREF = prestacion.FECHAACTOREF;
            modelo.FECHANOTIFICACIONREF = prestacion.FECHANOTIFICACIONREF;
            modelo.CODMOTIVO = prestacion.CODMOTIVO;
            modelo.DESCRIPCION = prestacion.DESCRIPCION;
            modelo.NUMCUENTA = prestacion.NUMCUENTA;
            modelo.CODBANCO = prestacion.CODBANCO;
            modelo.CODCUENTATIPO = prestacion.CODCUENTATIPO;
            modelo.EMAILALTERNO = prestacion.EMAILALTERNO;

            modelo.VALORMESADA = prestacion.VALORMESADA;
            modelo.VALORMESADASTATUS = prestacion.VALORMESADASTATUS;
            modelo.NUMVINCULACIONREF = prestacion.NUMVINCULACIONREF;
            modelo.PORCENTAJECAPACIDADLABORAL = prestacion.PORCENTAJECAPACIDADLABORAL;
            modelo.FECHADICTAMEN = prestacion.FECHADICTAMEN;

            // When an amount is given, the same figure goes into both VALORPAGO and VALORFOMAG.
            // For example, valorPago 1500 sets both to 1500, while null leaves both columns
            // unchanged.
            if (valorPago.HasValue)
            {
                modelo.VALORPAGO = valorPago;
                modelo.VALORFOMAG = valorPago;
            }

            _contexto.SaveChanges();
        }

        public void ActualizarPrestacionAux(Modelo.PE.TO.PrestacionOTAux_MPE_TO prestacion, decimal? valorPago = null)
        {
            var modelo = SeleccionarPrestacionAux(prestacion.CODPRESTACION);

            // Same twelve fields as the Ces variant; Aux has no extra columns written here.
            modelo.CODPRESTACIONREF = prestacion.CODPRESTACIONREF;
            modelo.NUMERORADICADOREF = prestacion.NUMERORADICADOREF;
            modelo.FECHARADICADOREF = prestacion.FECHARADICADOREF;
            modelo.NUMEROACTOREF = prestacion.NUMEROACTOREF;
            modelo.FECHAACTOREF = prestacion.FECHAACTOREF;
            modelo.FECHANOTIFICACIONREF = prestacion.FECHANOTIFICACIONREF;
            modelo.CODMOTIVO = prestacion.CODMOTIVO;
            modelo.DESCRIPCION = prestacion.DESCRIPCION;
            modelo.NUMCUENTA = prestacion.NUMCUENTA;
            modelo.CODBANCO = prestacion.CODBANCO;
            modelo.CODCUENTATIPO = prestacion.CODCUENTATIPO;
            modelo.EMAILALTERNO = prestacion.EMAILALTERNO;

            // Unlike the Pen variant, only VALORPAGO is written; VALORFOMAG is not touched here.
            if (valorPago.HasValue)
            {
                modelo.VALORPAGO = valorPago;
            }

            _contexto.SaveChanges();
        }


    }
}
