/*
 * Reads and updates benefit records (prestaciones), their representatives and their beneficiaries
 * through the shared `_contexto` Entity Framework context. Each update method loads a row by its
 * code, changes fields on it and saves at once. The liquidation flag and the payment message are
 * written to one of three per-type tables. The table is chosen by the code that
 * `TipoPresXCodTipoPrestacion` returns ("PEN", "AUX" or "CES"). Beneficiary inserts assign their
 * own key and store placeholder values as nulls, and schedule actions stamp a time and user on a
 * state row that is created on first use.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Dynamic.Core;
using FendaNo.Modelo.PE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Returns the first representative row for the benefit, or null if there is none. Unlike
        /// `ExisteApoderado`, it does not filter on `ESAPODERADO`.
        /// </summary>
        public PrestacionOTRepresenta_MPE SeleccionarApoderado(decimal codPrestacion)
        {
            return _contexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// True only when at least one representative row for the benefit has `ESAPODERADO` equal
        /// to "S".
        /// </summary>
        public bool ExisteApoderado(decimal codPrestacion)
        {
            return _contexto.PrestacionOTRepresenta_MPE.Any(x => x.CODPRESTACION == codPrestacion && x.ESAPODERADO == "S");
        }

        public void ActualizarLiquidar(decimal codPrestacion, decimal codTipoPrestacion, string liquidar)
        {
            // The type is resolved from the caller's type code, not from the stored benefit. A
            // code that maps to none of "PEN", "AUX" or "CES" changes nothing, but `SaveChanges`
            // still runs.
            string tipoPres = TipoPresXCodTipoPrestacion(codTipoPrestacion);
            if (tipoPres == "PEN")
            {
                PrestacionOTPen_MPE prestacionOTPen = SeleccionarPrestacionPen(codPrestacion);
                prestacionOTPen.LIQUIDAR = liquidar;
            }
                
            if (tipoPres == "AUX")
            {
                PrestacionOTAux_MPE prestacionOTAux = SeleccionarPrestacionAux(codPrestacion);
                prestacionOTAux.LIQUIDAR = liquidar;
            }
                
            if (tipoPres == "CES")
            {
                PrestacionOTCes_MPE prestacionOTCes = SeleccionarPrestacionCes(codPrestacion);
                prestacionOTCes.LIQUIDAR = liquidar;
            }
                
            // One save covers whichever branch modified an entity.
            _contexto.SaveChanges();
        }

        public void ActualizarTiempos(decimal codPrestacion,
            decimal diasCotizados,
            decimal diasAusencias,
            decimal diasOtros,
            decimal diasCotizadosTotal,
            decimal diasAusenciasTotal)
        {
            PrestacionOTPen_MPE prestacionOTPen = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            // If no pension row exists for the code, the call does nothing and saves nothing.
            if (prestacionOTPen != null)
            {
                prestacionOTPen.DIASCOTIZADOS = diasCotizados;
                prestacionOTPen.DIASAUS = diasAusencias;
                // The `diasOtros` argument is stored in `TOTALDIASPRIVADOS`.
                prestacionOTPen.TOTALDIASPRIVADOS = diasOtros;
                prestacionOTPen.DIASCOTIZADOSTOTAL = diasCotizadosTotal;
                prestacionOTPen.DIASAUSTOTAL = diasAusenciasTotal;

                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// This overload writes only `DIASARETIROTOTAL` and leaves the other day counters as they
        /// were. A missing row is again a silent no-op.
        /// </summary>
        public void ActualizarTiempos(decimal codPrestacion,
            decimal diasaRetiroTotal)
        {
            PrestacionOTPen_MPE prestacionOTPen = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (prestacionOTPen != null)
            {
                prestacionOTPen.DIASARETIROTOTAL = diasaRetiroTotal;

                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Same load-set-save pattern as the pension overloads, but on the CES table and with only
        /// two counters.
        /// </summary>
        public void ActualizarTiemposCes(decimal codPrestacion,
            decimal diasCotizados,
            decimal diasAusencias)
        {
            PrestacionOTCes_MPE prestacionOTCes = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (prestacionOTCes != null)
            {
                prestacionOTCes.DIASCOTIZADOS = diasCotizados;
                prestacionOTCes.DIASAUS = diasAusencias;

                _contexto.SaveChanges();
            }
        }

        public void InsertarBeneficiario(PrestacionOTBeneficiario beneficiario)
        {
            // The key is the current maximum plus one, or 1 when the table is empty. For example,
            // an existing maximum of 41 gives 42. The `Any()` check is needed because `Max` over
            // an empty set of non-nullable decimals throws instead of returning zero.
            beneficiario.CODPRESTACIONOTBENEFICIARIO = _contexto.PrestacionOTBeneficiario.Any() ? _contexto.PrestacionOTBeneficiario.Max(x => x.CODPRESTACIONOTBENEFICIARIO) + 1 : 1;
            // Incoming 0 codes and "NA" strings are placeholders. Every representative field, plus
            // `CODTIPOPAGO`, is turned into null before insert, so the row stores null rather than
            // the placeholder.
            beneficiario.RPTECODTIPODOCUMENTO = (beneficiario.RPTECODTIPODOCUMENTO == 0) ? null : beneficiario.RPTECODTIPODOCUMENTO;
            beneficiario.RPTENUMDOCUMENTO = (beneficiario.RPTENUMDOCUMENTO == "NA") ? null : beneficiario.RPTENUMDOCUMENTO;
            beneficiario.RPTENOMBRECOMPLETO = (beneficiario.RPTENOMBRECOMPLETO == "NA") ? null : beneficiario.RPTENOMBRECOMPLETO;
            beneficiario.RPTEAPELLIDO1 = (beneficiario.RPTEAPELLIDO1 == "NA") ? null : beneficiario.RPTEAPELLIDO1;
            beneficiario.RPTEAPELLIDO2 = (beneficiario.RPTEAPELLIDO2 == "NA") ? null : beneficiario.RPTEAPELLIDO2;
            beneficiario.RPTENOMBRE1 = (beneficiario.RPTENOMBRE1 == "NA") ? null : beneficiario.RPTENOMBRE1;
            beneficiario.RPTENOMBRE2 = (beneficiario.RPTENOMBRE2 == "NA") ? null : beneficiario.RPTENOMBRE2;
            beneficiario.RPTERELACION = (beneficiario.RPTERELACION == "NA") ? null : beneficiario.RPTERELACION;
            beneficiario.RPTEDIRECCION = (beneficiario.RPTEDIRECCION == "NA") ? null : beneficiario.RPTEDIRECCION;
            beneficiario.RPTECODCIUDAD = (beneficiario.RPTECODCIUDAD == 0) ? null : beneficiario.RPTECODCIUDAD;
            beneficiario.RPTETELEFONO = (beneficiario.RPTETELEFONO == "NA") ? null : beneficiario.RPTETELEFONO;
            beneficiario.RPTEEMAIL = (beneficiario.RPTEEMAIL == "NA") ? null : beneficiario.RPTEEMAIL;
            beneficiario.RPTENUMTARJETAPROFESIONAL = (beneficiario.RPTENUMTARJETAPROFESIONAL == 0) ? null : beneficiario.RPTENUMTARJETAPROFESIONAL;
            beneficiario.CODTIPOPAGO = (beneficiario.CODTIPOPAGO == 0) ? null : beneficiario.CODTIPOPAGO;
            
            _contexto.PrestacionOTBeneficiario.Add(beneficiario);
            _contexto.SaveChanges();
        }

        public void EliminarBeneficiario(decimal codBeneficiario)
        {
            // An unknown code yields null here. Passing that null to `Remove` raises an exception
            // instead of doing nothing.
            PrestacionOTBeneficiario beneficiario = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codBeneficiario);
            _contexto.PrestacionOTBeneficiario.Remove(beneficiario);

            _contexto.SaveChanges();
        }

        public PrestacionOTBeneficiario SeleccionarBeneficiario(decimal codBeneficiario)
        {
            // Returns null when no beneficiary has this code.
            PrestacionOTBeneficiario beneficiario = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codBeneficiario);
            return beneficiario;
        }

        public void ActualizarPorcentaje(decimal codPrestacionOTBeneficiario, decimal? porcentaje)
        {
            // `porcentaje` is nullable, so passing null clears the stored payment percentage. An
            // unknown beneficiary code is a no-op.
            PrestacionOTBeneficiario beneficiario = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codPrestacionOTBeneficiario);

            if (beneficiario != null)
            {
                beneficiario.PORCENTAJEPAGO = porcentaje;
                _contexto.SaveChanges();
            }
        }

        public void ActualizarSuspendido(decimal codPrestacionOTBeneficiario, string suspendido)
        {
            // The `suspendido` value is stored as given, with no check on its content. An unknown
            // beneficiary code changes nothing.
            PrestacionOTBeneficiario beneficiario = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codPrestacionOTBeneficiario);

            if (beneficiario != null)
            {
                beneficiario.SUSPENDIDO = suspendido;
                _contexto.SaveChanges();
            }
        }

        public void ActualizarMensajePago(decimal codPrestacion, string mensaje)
        {
            // The type is read from the stored benefit via `SeleccionarPrestacionOT`, so callers
            // supply only the benefit code.
            PrestacionOT_VPE prestacionOT = SeleccionarPrestacionOT(codPrestacion);
            string tipoPres = TipoPresXCodTipoPrestacion(prestacionOT.CODTIPOPRESTACION);

            // Each branch saves on its own. A type outside the three known codes leaves the
            // message unwritten and makes no save.
            if (tipoPres == "PEN")
            {
                PrestacionOTPen_MPE prestacionOTPen = SeleccionarPrestacionPen(codPrestacion);
                prestacionOTPen.MENSAJEPAGO = mensaje;
                _contexto.SaveChanges();
            }

            if (tipoPres == "AUX")
            {
                PrestacionOTAux_MPE prestacionOTAux = SeleccionarPrestacionAux(codPrestacion);
                prestacionOTAux.MENSAJEPAGO = mensaje;
                _contexto.SaveChanges();
            }

            if (tipoPres == "CES")
            {
                PrestacionOTCes_MPE prestacionOTCes = SeleccionarPrestacionCes(codPrestacion);
                prestacionOTCes.MENSAJEPAGO = mensaje;
                _contexto.SaveChanges();
            }

        }

        /// <summary>
        /// Only the first true flag is applied, in the order assign, remove, report, consult. For
        /// example, `esRemoverCronograma` and `esReportarCronograma` both true sets only the
        /// `REMOVER` fields. With every flag false, a missing state row is still created with just
        /// its code.
        /// </summary>
        public void ActualizarPrestacionEstado(
            decimal codPrestacion, 
            bool esAsignarCronograma = false, 
            bool esRemoverCronograma = false, 
            bool esReportarCronograma = false, 
            bool esConsultarCronograma = false)
        {
            // "I" marks a row built here that must be added to the context, and "U" an existing
            // tracked row.
            string estado;
            PrestacionEstado_MPE prestacion = _contexto.PrestacionEstado_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacion == null)
            {
                prestacion = new PrestacionEstado_MPE() 
                { 
                    CODPRESTACION = codPrestacion 
                };
                estado = "I";
            }
            else estado = "U";
            

            if (esAsignarCronograma)
            {
                prestacion.ASIGNARCRONOGRAMAFECHA = DateTime.Now;
                prestacion.ASIGNARCRONOGRAMAUSUARIO = Motor.Certificado.Usuario;
            }
            else if (esRemoverCronograma)
            {
                prestacion.REMOVERCRONOGRAMAFECHA = DateTime.Now;
                prestacion.REMOVERCRONOGRAMAUSUARIO = Motor.Certificado.Usuario;
            }
            else if (esReportarCronograma)
            {
                prestacion.REPORTARCRONOGRAMAFECHA = DateTime.Now;
                prestacion.REPORTARCRONOGRAMAUSUARIO = Motor.Certificado.Usuario;
            }
            else if (esConsultarCronograma)
            {
                // The consult flag writes the `RESPONDER` timestamp and user fields.
                prestacion.RESPONDERCRONOGRAMAFECHA = DateTime.Now;
                prestacion.RESPONDERCRONOGRAMAUSUARIO = Motor.Certificado.Usuario;
            }

            // Only a new row needs `Add`; changes to an existing row are picked up by the save
            // alone.
            if (estado == "I")
            {
                _contexto.PrestacionEstado_MPE.Add(prestacion);
                // This method saves with `SaveChangesNoAudit`, unlike the `SaveChanges` calls in
                // the other methods here.
                _contexto.SaveChangesNoAudit();
            }
            else
            {
                _contexto.SaveChangesNoAudit();
            }
        }

    }
}
