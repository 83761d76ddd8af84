/*
 * Reads and writes the records of a transfer benefit's response (TrasladoRespuesta_MPE) and of its
 * acts, acts' detail rows, appeals and report petitions, and joins transfer data with the names of
 * its type and subtype. One PEPrestacionContexto is created per instance, shared by every method
 * and released in Dispose. InsertarRespuesta and ActualizarRespuesta run their steps inside a
 * transaction on that context: first the response, then a report petition through
 * InsertarPeticionReporte, then the act through InsertarTrasladoActo, which takes the petition's
 * key. Act, act detail and appeal keys are computed as the current table maximum plus one.
 * Petition keys come from Motor.ValorSecuenciaGlobal("Peticion").
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Linq.Dynamic.Core;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public class TrasladoRespuestaBD : BaseBD
    {
        /// <summary>
        /// Owned by this instance: created in the constructor and disposed in Dispose.
        /// </summary>
        private PEPrestacionContexto _pePrestacionContexto;

        public TrasladoRespuestaBD(Motor motor)
            : base(motor)
        {
            _pePrestacionContexto = new PEPrestacionContexto(Motor);
        }

        /// <summary>
        /// The field is set to null even when disposing is false, so any later call on this
        /// instance fails with a NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pePrestacionContexto.Dispose();
            }

            _pePrestacionContexto = null;
            base.Dispose(disposing);
        }

        public TrasladoRespuesta_MPE SeleccionarTrasladoRespuesta(decimal codPrestacion)
        {
            // Returns the first response for the benefit, or null if it has none.
            return _pePrestacionContexto.TrasladoRespuesta_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public ResultBonosTraslados_MPE SeleccionarPrestacionResultado(decimal codResultado)
        {
            return _pePrestacionContexto.ResultBonosTraslados_MPE.FirstOrDefault(x => x.CODRESULTBONOSTRASLADOS == codResultado);
        }

        /// <summary>
        /// Stamps both the creation and modification fields with the certificate user, then saves
        /// the response before the petition and act are written. If any later step throws, the
        /// using block ends without Commit and the transaction stays uncommitted.
        /// </summary>
        public void InsertarRespuesta(TrasladoRespuesta_MPE modelo, TrasladoActo_MPE trasladoActo, PeticionReporte_M peticionReporte, string usuarioAsignado)
        {
            using (var transaction = _pePrestacionContexto.Database.BeginTransaction())
            {
                modelo.FECHACREACION = DateTime.Now;
                modelo.FECHAMODIFICACION = DateTime.Now;
                modelo.USUARIOCREACION = Motor.Certificado.Usuario;
                modelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                _pePrestacionContexto.TrasladoRespuesta_MPE.Add(modelo);
                _pePrestacionContexto.SaveChanges();

                // Null when peticionReporte is null. The act is then inserted with its own
                // CODPETICION left as is, and no detail row is added.
                decimal? codPeticion = InsertarPeticionReporte(peticionReporte);
                InsertarTrasladoActo(trasladoActo, codPeticion, usuarioAsignado);

                transaction.Commit();
            }
        }

        /// <summary>
        /// The act's CODPETICION is overwritten only when a petition key is given. The detail row,
        /// with ESTADO "I" and the assigned user, is created only in that case.
        /// </summary>
        private void InsertarTrasladoActo(TrasladoActo_MPE trasladoActo, decimal? codPeticion, string usuarioAsignado)
        {
            if (codPeticion != null)
                trasladoActo.CODPETICION = codPeticion;

            var maxCodActoTraslado = default(decimal);
            // The Any check is needed because Max over an empty table cannot yield a non-nullable
            // decimal. For an empty table the key becomes 1; if the largest existing key is 41, it
            // becomes 42.
            if (_pePrestacionContexto.TrasladoActo_MPE.Any())
                maxCodActoTraslado = _pePrestacionContexto.TrasladoActo_MPE.Max(x => x.CODTRASLADOACTO);
            trasladoActo.CODTRASLADOACTO = ++maxCodActoTraslado;
            _pePrestacionContexto.TrasladoActo_MPE.Add(trasladoActo);
            _pePrestacionContexto.SaveChanges();

            if (codPeticion != null)
            {
                // Uses the same max-plus-one rule as the act key. The detail row copies the act's
                // new key and flow.
                var maxCodActoTrasladoDet = default(decimal);
                if (_pePrestacionContexto.TrasladoActoDet_MPE.Any())
                    maxCodActoTrasladoDet = _pePrestacionContexto.TrasladoActoDet_MPE.Max(x => x.CODTRASLADOACTODET);

                TrasladoActoDet_MPE trasladoActoDet = new TrasladoActoDet_MPE
                {
                    CODTRASLADOACTODET = ++maxCodActoTrasladoDet,
                    CODTRASLADOACTO = trasladoActo.CODTRASLADOACTO,
                    CODTRASLADOACTOFLUJO = trasladoActo.CODTRASLADOACTOFLUJO,
                    USUARIOASIGNADO = usuarioAsignado,
                    ESTADO = "I"
                };
                _pePrestacionContexto.TrasladoActoDet_MPE.Add(trasladoActoDet);
                _pePrestacionContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Only the four administrative-act fields and the modification stamp are copied onto the
        /// stored response. If no response exists for modelo.CODPRESTACION, nothing is updated and
        /// no error is raised. When estadoNegado is true, the petition and act are still written
        /// either way.
        /// </summary>
        public void ActualizarRespuesta(TrasladoRespuesta_MPE modelo, TrasladoActo_MPE trasladoActo, PeticionReporte_M peticionReporte, string usuarioAsignado, bool insertarActo, bool estadoNegado)
        {
            using (var transaction = _pePrestacionContexto.Database.BeginTransaction())
            {
                TrasladoRespuesta_MPE resultado = _pePrestacionContexto.TrasladoRespuesta_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);
                if (resultado != null)
                {
                    resultado.CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO;
                    resultado.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;
                    resultado.NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO;
                    resultado.MOTIVOACTOADMINISTRATIVO = modelo.MOTIVOACTOADMINISTRATIVO;
                    resultado.FECHAMODIFICACION = DateTime.Now;
                    resultado.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                    _pePrestacionContexto.SaveChanges();
                }

                if (estadoNegado)
                {
                    decimal? codPeticion = InsertarPeticionReporte(peticionReporte);
                    InsertarTrasladoActo(trasladoActo, codPeticion, usuarioAsignado);
                }
               
                transaction.Commit();
            }
        }

        public TrasladoAsignacionDet_MPE SeleccionarTrasladoAsignacionDet(decimal codPrestacion, decimal codTrasladoAsignacion)
        {
            return _pePrestacionContexto.TrasladoAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTRASLADOASIGNACION == codTrasladoAsignacion);
        }

        public List<ProcesoPrestacionTraslado_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            // Orders processes newest first by descending key.
            return _pePrestacionContexto.ProcesoPrestacionTraslado_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderByDescending(x => x.CODPROCESOPRESTACIONTRASLADO).ToList();
        }

        public TrasladoResultado_MPE SeleccionarResultadoTraslado(decimal codPrestacionResultado)
        {
            // Looks up by the result key (CODRESULTBONOSTRASLADOS), not by benefit. For lookup by
            // benefit, see SeleccionarTrasladoResultado.
            return _pePrestacionContexto.TrasladoResultado_MPE.FirstOrDefault(x => x.CODRESULTBONOSTRASLADOS == codPrestacionResultado);
        }

        /// <summary>
        /// Writes through a new PensionContexto, not through _pePrestacionContexto. It sets
        /// REQUIEREFIRMADIGITAL to "N" on the petition's report. It then gives the petition the
        /// next global "Peticion" sequence value as its key and saves it. It returns null, writing
        /// nothing, when peticionReporte is null.
        /// </summary>
        private decimal? InsertarPeticionReporte(PeticionReporte_M peticionReporte)
        {
            var contexto = new PensionContexto(Motor);
            decimal? codPeticion = default(decimal?);
            if (peticionReporte != null)
            {
                var reporte = contexto.Reporte_MPE.FirstOrDefault(x => x.CODREPORTE == peticionReporte.Reporte.CODREPORTE);
                reporte.REQUIEREFIRMADIGITAL = "N";
                contexto.SaveChanges();

                codPeticion = Convert.ToDecimal(Motor.ValorSecuenciaGlobal("Peticion"));
                peticionReporte.Peticion.CODPETICION = codPeticion.Value;
                contexto.Peticion_MPE.Add(peticionReporte.Peticion);
                contexto.SaveChanges();
            }
            return codPeticion;
        }

        public List<TrasladoActoItem_M> SeleccionarTrasladoActoLista(decimal codPrestacion, string soloPasofinal = "")
        {
            // The inner join with TrasladoActoFlujo_MPE leaves out acts whose flow step has no
            // matching row.
            var lista = (from pa in _pePrestacionContexto.TrasladoActo_MPE
                           join paf in _pePrestacionContexto.TrasladoActoFlujo_MPE on pa.CODTRASLADOACTOFLUJO equals paf.CODTRASLADOACTOFLUJO                         
                           where pa.CODPRESTACION == codPrestacion
                           select new TrasladoActoItem_M
                           {
                               CodTrasladoActo = pa.CODTRASLADOACTO,
                               TrasladoActo = pa,
                               EsPasoFinal = paf.ESPASOFINAL,
                               Paso = paf.PASO
                           }).ToList();

            foreach (var item in lista)
            {
                // The state comes from the act's latest detail row, the one with the highest
                // CODTRASLADOACTODET. It is null when the act has no detail rows. This runs one
                // query per act.
                item.EstadoAADet = _pePrestacionContexto.TrasladoActoDet_MPE.Where(x => x.CODTRASLADOACTO == item.CodTrasladoActo).OrderByDescending(x => x.CODTRASLADOACTODET).FirstOrDefault()?.ESTADO;
            }

            // The filter runs in memory after all acts are loaded. Only the exact value "S" keeps
            // just the final steps; any other value, including the default, returns every act.
            return soloPasofinal == "S" ? lista.Where(x => x.EsPasoFinal == "S").ToList() : lista;
        }

        public bool ExisteRecurso(decimal codTrasladoActo)
        {
            // True if at least one appeal references the act.
            return _pePrestacionContexto.TrasladoRecurso_MPE.Any(x => x.CODTRASLADOACTO == codTrasladoActo);
        }

        public TrasladoActo_MPE SeleccionarTrasladoActo(decimal codTrasladoActo)
        {
            return _pePrestacionContexto.TrasladoActo_MPE.FirstOrDefault(x => x.CODTRASLADOACTO == codTrasladoActo);
        }

        public void InsertarTrasladoRecurso(TrasladoRecurso_MPE modelo)
        {
            // Uses the same max-plus-one key rule as the acts. Unlike the response methods, this
            // insert is not wrapped in a transaction here.
            var maxCodTrasladoRecurso = default(decimal);
            if (_pePrestacionContexto.TrasladoRecurso_MPE.Any())
                maxCodTrasladoRecurso = _pePrestacionContexto.TrasladoRecurso_MPE.Max(x => x.CODTRASLADORECURSO);
            modelo.CODTRASLADORECURSO = ++maxCodTrasladoRecurso;
            _pePrestacionContexto.TrasladoRecurso_MPE.Add(modelo);
            _pePrestacionContexto.SaveChanges();
        }
    

        /// <summary>
        /// El traslado con su información y los nombres de su tipo y subtipo (TIPOPRESTACIONTRASLADO); null si la prestación no es un traslado.
        /// </summary>
        public TrasladoDatosGenerales_M SeleccionarTrasladoDatosGenerales(decimal codPrestacion)
        {
            // PrestacionInfo_MPE is an inner join, so a transfer without an info row also yields
            // null. Type and subtype are both looked up in TipoPrestacionTraslado_TPE through left
            // joins, so a missing type or subtype row does not drop the transfer.
            return (from pt in _pePrestacionContexto.PrestacionTraslado_MPE
                    join pi in _pePrestacionContexto.PrestacionInfo_MPE on pt.CODPRESTACION equals pi.CODPRESTACION
                    join tt in _pePrestacionContexto.TipoPrestacionTraslado_TPE on pt.CODTIPOTRASLADO equals tt.CODTIPOPRESTACION into tts
                    from tt in tts.DefaultIfEmpty()
                    join stt in _pePrestacionContexto.TipoPrestacionTraslado_TPE on pt.CODSUBTIPOTRASLADO equals stt.CODTIPOPRESTACION into stts
                    from stt in stts.DefaultIfEmpty()
                    where pt.CODPRESTACION == codPrestacion
                    select new TrasladoDatosGenerales_M
                    {
                        PrestacionTraslado = pt,
                        PrestacionInfo = pi,
                        TipoTraslado = tt.TIPOPRESTACION,
                        SubTipoTraslado = stt.TIPOPRESTACION
                    }).FirstOrDefault();
        }

        /// <summary>
        /// El resultado (TRASLADORESULTADO) de la respuesta de la prestación; null si no tiene respuesta o resultado.
        /// </summary>
        public TrasladoResultado_MPE SeleccionarTrasladoResultado(decimal codPrestacion)
        {
            // The inner join returns null when the response's CODRESULTBONOSTRASLADOS matches no
            // result row.
            return (from r in _pePrestacionContexto.TrasladoRespuesta_MPE
                    join tr in _pePrestacionContexto.TrasladoResultado_MPE on r.CODRESULTBONOSTRASLADOS equals tr.CODRESULTBONOSTRASLADOS
                    where r.CODPRESTACION == codPrestacion
                    select tr).FirstOrDefault();
        }
    }
}
