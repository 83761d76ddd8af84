/*
 * Provides data-access operations on the prestación económica context: clearing cronograma stamps
 * on the state row, running work inside an explicit database transaction, managing motivo rows,
 * updating confirmed and interest values, adding or updating the discount split, adding an FNA
 * record, and reading an embargo. Each write method looks up its row with FirstOrDefault and saves
 * at once. The Transaction property is shared by the class, so IniciarTransaccion has to come
 * before ConfirmarTransaccion or CancelarTransaccion. Both of those set it back to null, so a new
 * transaction can then be started.
 */
using LinqKit;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FendaNo.Modelo.FM;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionEconomicaBD : BaseBD
    {

        /// <summary>
        /// Only the first true flag is applied, checked in the order asignar, remover, reportar,
        /// responder. For example, with esRemoverCronograma and esReportarCronograma both true,
        /// only the remover date and user are cleared. With every flag false, the row is still
        /// saved unchanged. If no state row exists, nothing happens.
        /// </summary>
        public void RemoverPrestacionEstado(decimal codPrestacionEconomica, bool esAsignarCronograma = false, bool esRemoverCronograma = false, bool esReportarCronograma = false, bool esResponderCronograma = false)
        {
            var estado = _contexto.PrestacionEconomicaEstado_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            if (estado != null)
            {
                if (esAsignarCronograma)
                {
                    estado.ASIGNARCRONOGRAMAFECHA = null;
                    estado.ASIGNARCRONOGRAMAUSUARIO = null;
                }
                else if (esRemoverCronograma)
                {
                    estado.REMOVERCRONOGRAMAFECHA = null;
                    estado.REMOVERCRONOGRAMAUSUARIO = null;
                }
                else if (esReportarCronograma)
                {
                    estado.REPORTARCRONOGRAMAFECHA = null;
                    estado.REPORTARCRONOGRAMAUSUARIO = null;
                }
                else if (esResponderCronograma)
                {
                    estado.RESPONDERCRONOGRAMAFECHA = null;
                    estado.RESPONDERCRONOGRAMAUSUARIO = null;
                }

                // Saves through SaveChangesNoAudit, unlike the other writes in this class, which
                // call SaveChanges.
                _contexto.SaveChangesNoAudit();
            }
        }
        public void IniciarTransaccion()
        {
            // Keeps the transaction on the class so that later saves on the same context run
            // inside it until it is confirmed or cancelled.
            Transaction = _contexto.Database.BeginTransaction();
        }

        public void ConfirmarTransaccion()
        {
            // The null-conditional calls make this a no-op when no transaction was started.
            // Setting the property to null lets IniciarTransaccion be called again.
            Transaction?.Commit();
            Transaction?.Dispose();
            Transaction = null;
        }
        public void CancelarTransaccion()
        {
            // Rolls back what was saved since IniciarTransaccion, then releases the transaction
            // the same way ConfirmarTransaccion does.
            Transaction?.Rollback();
            Transaction?.Dispose();
            Transaction = null;
        }

        /// <summary>
        /// Returns every motivo for the prestación and resultado pair, or an empty list if there
        /// are none. No order is applied.
        /// </summary>
        public List<PrestacionEconomicaMotivo_MPE> SeleccionarMotivoLista(decimal codPrestacion, decimal codResultado)
        {
            return _contexto.PrestacionEconomicaMotivo_MPE
                .Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado)
                .ToList();
        }
        public void InsertarMotivo(decimal codPrestacion, decimal codResultado, string motivo)
        {
            // Consecutivo numbering restarts for each prestación and resultado pair. For example,
            // existing consecutivos 1 and 3 give a new one of 4. A pair with no rows makes the
            // nullable Max return null, so ?? gives 0 and the new row gets 1. The Any check looks
            // at the whole table, not just the pair.
            decimal maxConsecutivo = 0;
            if (_contexto.PrestacionEconomicaMotivo_MPE.Any())
            {
                maxConsecutivo = _contexto.PrestacionEconomicaMotivo_MPE
                    .Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado)
                    .Max(x => (decimal?)x.CONSECUTIVO) ?? 0;
            }

            // USUARIO comes from Motor.Certificado.Usuario, and FECHA is the local time when the
            // row is built.
            var nuevo = new PrestacionEconomicaMotivo_MPE
            {
                CODPRESTACION = codPrestacion,
                CODRESULTADO = codResultado,
                CONSECUTIVO = maxConsecutivo + 1,
                MOTIVO = motivo,
                USUARIO = Motor.Certificado.Usuario,
                FECHA = DateTime.Now,
            };

            _contexto.PrestacionEconomicaMotivo_MPE.Add(nuevo);
            _contexto.SaveChanges();
        }
        public void EliminarMotivo(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            // All three key parts must match. A missing row is ignored without an error.
            var registro = _contexto.PrestacionEconomicaMotivo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado && x.CONSECUTIVO == consecutivo);
            if (registro != null)
            {
                _contexto.PrestacionEconomicaMotivo_MPE.Remove(registro);
                _contexto.SaveChanges();
            }
        }


        public void ActualizarValorFinalConfirmado(decimal codPrestacionEconomica, decimal valorFinalConfirmado)
        {
            var prestacion = _contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            if (prestacion != null)
            {
                // Stores the final value and sets VALORCONFIRMADO to "N" in the same save,
                // whatever it held before. A missing prestación leaves everything unchanged.
                prestacion.VALORCONFIRMADO = "N";
                prestacion.VALORFINALCONFIRMADO = valorFinalConfirmado;
                _contexto.SaveChanges();
            }
        }
        public void ActualizarValorIntereses(decimal codPrestacionEconomica, decimal? valorIntereses)
        {
            var prestacion = _contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            if (prestacion != null)
            {
                // A null valorIntereses is written as is, which clears the stored interest.
                prestacion.VALORINTERESES = valorIntereses;
                _contexto.SaveChanges();
            }
        }
        /// <summary>
        /// Updates the existing discount row for the prestación, or creates one if there is none.
        /// parteGALBEDEX is stored in the PARTEFOMAG column.
        /// </summary>
        public void ActualizarPrestacionDescuento(decimal codPrestacionEconomica, decimal parteFNA, decimal parteGALBEDEX)
        {
            PrestacionDescuento_MPE existeR = _contexto.PrestacionDescuento_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            if (existeR != null)
            {
                existeR.PARTEFNA = parteFNA;
                existeR.PARTEFOMAG = parteGALBEDEX;
                _contexto.SaveChanges();
            }
            else
            {
                var resta = new PrestacionDescuento_MPE()
                {
                    CODPRESTACIONECONOMICA = codPrestacionEconomica,
                    PARTEFNA = parteFNA,
                    PARTEFOMAG = parteGALBEDEX,
                };

                _contexto.PrestacionDescuento_MPE.Add(resta);
                _contexto.SaveChanges();
            }
        }
        public void InsertarFNA(decimal codPrestacionEconomica, decimal nuevoAnticipoFNA, decimal codEntidad)
        {
            var PrestacionEconomica = _contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            var PrestacionEconomicaInformacion = _contexto.PrestacionInformacion_MPE
                .FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            // The prestación and its información row must both exist, and NUMDOCUMENTO must pass
            // Validar.EsNumero. Otherwise no FNA row is added.
            if (PrestacionEconomica != null && PrestacionEconomicaInformacion != null)
            {
                if (Validar.EsNumero(PrestacionEconomicaInformacion.NUMDOCUMENTO))
                {
                    // The new CODFNA is the table-wide maximum plus one. For example, a maximum of
                    // 120 gives 121.
                    var consecutivo = _contexto.FNA_MCL.Max(x => x.CODFNA);
                    // PERIODO is the year of FECHANURF, falling back to FECHASOLICITUD and then
                    // FECHACREACION. For example, a null FECHANURF and a FECHASOLICITUD in 2021
                    // give 2021. CODESTADOFNA is always 1 and ORIGEN is always "HUM".
                    var fnaNuevo = new FNA_MCL()
                    {
                        CODFNA = ++consecutivo,
                        CODTIPODOCUMENTO = PrestacionEconomicaInformacion.CODTIPODOCUMENTO,
                        NUMERODOCUMENTO = Convert.ToDecimal(PrestacionEconomicaInformacion.NUMDOCUMENTO),
                        ANTICIPOSFNA = nuevoAnticipoFNA,
                        PERIODO = (PrestacionEconomica.FECHANURF ?? PrestacionEconomica.FECHASOLICITUD ?? PrestacionEconomica.FECHACREACION).Year,
                        CODESTADOFNA = 1,
                        FECHANUEVOSALDO = DateTime.Now,
                        ORIGEN = "HUM",
                        CODENTIDAD = codEntidad,
                        CODPRESTACIONECONOMICA = PrestacionEconomica.CODPRESTACIONECONOMICA
                    };
                    _contexto.FNA_MCL.Add(fnaNuevo);
                    _contexto.SaveChanges();
                }
            }
        }
        public Embargo_MFM SeleccionarEmbargo(decimal codEmbargo)
        {
            // Returns null when no embargo has this code.
            return _contexto.Embargo_MFM.FirstOrDefault(x => x.CODEMBARGO == codEmbargo);
        }
    }
}
