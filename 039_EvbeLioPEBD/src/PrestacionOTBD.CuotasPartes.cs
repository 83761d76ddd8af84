/*
 * Reads and updates, through the shared _contexto, the state of a prestación, its cuota-parte rows
 * keyed by fund and prestación, its silence-admin record and a private-fund salary. Each method
 * looks a row up by key, changes the tracked entity in place and commits at once, so every call is
 * its own save. The cuota-parte update methods expect their row to exist, while the prestación and
 * silence-admin updaters quietly do nothing when it is missing. The silence-admin file overload
 * only changes an existing row, so the petition overload must run first to create it.
 */
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using LinqKit;
using EVROLIN.HG.Comun;
using FendaNo.Modelo.PE;
using PensionSilencioAdmin_MPE = EvbeLio.PE.Modelo.PensionSilencioAdmin_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Only the first true flag is honoured because the branches are an else-if chain; passing
        /// esAsignarCronograma and esReportarCronograma together clears only the assign pair. With
        /// no flag set nothing changes, yet the save still runs.
        /// </summary>
        public void RemoverPrestacionEstado(decimal codPrestacion, bool esAsignarCronograma = false, bool esRemoverCronograma = false, bool esReportarCronograma = false, bool esResponderCronograma = false)
        {
            var registro = _contexto.PrestacionEstado_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (registro != null)
            {
                if (esAsignarCronograma)
                {
                    registro.ASIGNARCRONOGRAMAFECHA = null;
                    registro.ASIGNARCRONOGRAMAUSUARIO = null;
                }
                else if (esRemoverCronograma)
                {
                    registro.REMOVERCRONOGRAMAFECHA = null;
                    registro.REMOVERCRONOGRAMAUSUARIO = null;
                }
                else if (esReportarCronograma)
                {
                    registro.REPORTARCRONOGRAMAFECHA = null;
                    registro.REPORTARCRONOGRAMAUSUARIO = null;
                }
                else if (esResponderCronograma)
                {
                    registro.RESPONDERCRONOGRAMAFECHA = null;
                    registro.RESPONDERCRONOGRAMAUSUARIO = null;
                }

                // This save goes through SaveChangesNoAudit, unlike the plain SaveChanges used by
                // the other methods here.
                _contexto.SaveChangesNoAudit();
            }
        }

        #region CuotasPartes
        /// <summary>
        /// Both keys must match; the overload that takes only codPrestacion matches across every
        /// fund.
        /// </summary>
        public bool ExisteCuotasPartesPension(decimal codFondo, decimal codPrestacion)
        {
            return _contexto.CuotasPartesOT_MPE.Any(x => x.CODFONDO == codFondo && x.CODPRESTACION == codPrestacion);
        }

        public CuotasPartesOT_MPE ObtenerCuotasPartesPension(decimal codFondo, decimal codPrestacion)
        {
            return _contexto.CuotasPartesOT_MPE.FirstOrDefault(x => x.CODFONDO == codFondo && x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// The given model is added and saved straight away, so a duplicate fund and prestación
        /// pair is not checked here.
        /// </summary>
        public void InsertarCoutaParte(CuotasPartesOT_MPE modelo)
        {
            _contexto.CuotasPartesOT_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Only ESTADO and OBSERVACION are copied from the incoming model; its other fields are
        /// ignored. The row must exist, since a missing one leaves entidad null and the first
        /// assignment throws.
        /// </summary>
        public void ActualizarCoutaParte(CuotasPartesOT_MPE registro)
        {
            var entidad = ObtenerCuotasPartesPension(registro.CODFONDO, registro.CODPRESTACION);
            entidad.ESTADO = registro.ESTADO;
            entidad.OBSERVACION = registro.OBSERVACION;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Copies just the three SOPORTE fields onto the stored row, with the same requirement that
        /// the row exist.
        /// </summary>
        public void GuardarDocumentoCuotaParte(CuotasPartesOT_MPE registro)
        {
            var entidad = ObtenerCuotasPartesPension(registro.CODFONDO, registro.CODPRESTACION);
            entidad.SOPORTENOMBRE = registro.SOPORTENOMBRE;
            entidad.SOPORTENOMBREORIGINAL = registro.SOPORTENOMBREORIGINAL;
            entidad.SOPORTERUTA = registro.SOPORTERUTA;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Sets the three SOPORTE fields to null but keeps the cuota-parte row itself.
        /// </summary>
        public void EliminarDocumentoCuotaParte(decimal codFondo, decimal codPrestacion)
        {
            var entidad = ObtenerCuotasPartesPension(codFondo, codPrestacion);
            entidad.SOPORTENOMBRE = null;
            entidad.SOPORTENOMBREORIGINAL = null;
            entidad.SOPORTERUTA = null;
            _contexto.SaveChanges();
        }

        public bool ExisteCuotasPartesPension(decimal codPrestacion)
        {
            return _contexto.CuotasPartesOT_MPE.Any(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Returns one entry per fund for the prestación, or an empty list when there are none.
        /// </summary>
        public List<CuotasPartesOT_MPE> ObtenerCuotasPartesPension(decimal codPrestacion)
        {
            return _contexto.CuotasPartesOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }
        #endregion

        #region PensionSilencioAdmin
        public PensionSilencioAdmin_MPE SeleccionarPensionSilencioAdmin(decimal codPrestacion)
        {
            return _contexto.PensionSilencioAdmin_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        #endregion

        public void ActualizarSolicitudCoutaParte(decimal codPrestacion, decimal estado, string observacionCuotaParte)
        {
            ActualizarPensionCuotaParte(codPrestacion, estado, observacionCuotaParte);
        }

        /// <summary>
        /// An observation is recorded only when estado is 3 and the text is not blank or
        /// whitespace; for example estado 3 with "  " records nothing.
        /// </summary>
        private void ActualizarPensionCuotaParte(decimal codPrestacion, decimal estado, string observacionCuotaParte)
        {
            var registro = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (estado == 3m && !string.IsNullOrWhiteSpace(observacionCuotaParte))
            {
                // The observation is written through a separate PrestacionBD built from Motor,
                // which the using block disposes once the insert returns.
                using (PrestacionBD prestacionBD = new PrestacionBD(Motor))
                {
                    prestacionBD.InsertarObservacion(codPrestacion, observacionCuotaParte, null);
                }
            }

            // Commits whatever changes are pending on this class's own context, not on the
            // PrestacionBD used above.
            _contexto.SaveChanges();
        }

        public PresOTAsignacionDet_MPE SeleccionarOTAsignacionDet(decimal codPrestacion, decimal codAsignacion)
        {
            return _contexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
        }

        public void ActualizarCodPeticionCuotasPartes(decimal codPrestacion, decimal codPeticion)
        {
            var registro = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (registro != null)
            {
                // Stores the petition code in CODPETICIONCP; a prestación with no
                // PrestacionOTPen_MPE row is left unchanged.
                registro.CODPETICIONCP = codPeticion;
                _contexto.SaveChanges();
            }
        }

        public void ActualizarPensionSilencioAdmin(decimal codPrestacion, decimal codPeticion)
        {
            #region PensionSilencioAdmin_MPE
            var registro = _contexto.PensionSilencioAdmin_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            // Upsert: a missing row is created with the prestación and petition codes, and an
            // existing one gets the new petition code.
            if (registro == null)
            {
                registro = new PensionSilencioAdmin_MPE()
                {
                    CODPRESTACION = codPrestacion,
                    CODPETICION = codPeticion
                };
                _contexto.PensionSilencioAdmin_MPE.Add(registro);
                _contexto.SaveChanges();
            }
            else
            {
                registro.CODPETICION = codPeticion;
                // Assigning a petition to an existing row clears the stored file name and path, so
                // the file overload has to be called again afterwards.
                registro.NOMBREARCHIVO = null;
                registro.RUTAARCHIVO = null;
                _contexto.SaveChanges();
            }
            #endregion
        }

        /// <summary>
        /// Sets the file name and path only on a row that already exists; without one the call does
        /// nothing and saves nothing.
        /// </summary>
        public void ActualizarPensionSilencioAdmin(decimal codPrestacion, string nombreArchivo, string rutaArchivo)
        {
            #region PensionSilencioAdmin_MPE
            var registro = _contexto.PensionSilencioAdmin_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (registro != null)
            {
                registro.NOMBREARCHIVO = nombreArchivo;
                registro.RUTAARCHIVO = rutaArchivo;
                _contexto.SaveChanges();
            }
            #endregion
        }

        public void ActualizarHistoriaFondoPrivado(decimal codFondoPrivado, decimal salario)
        {
            // The row is found by CODPENSIONFONDOPRIVADO, so codFondoPrivado is that key, not a
            // fund code.
            var registro = _contexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codFondoPrivado);
            if (registro != null)
            {
                #region PresOTFondoPrivado_MPE
                registro.SALARIO = salario;
                _contexto.SaveChanges();
                #endregion
            }
        }
    }
}
