/*
 * Reads and writes bono response data through a PEPrestacionContexto that each instance builds
 * from its Motor and releases in Dispose. The lookups filter one table by a code and return the
 * first match or null, or a list. InsertarRespuesta and ActualizarRespuesta save the response
 * inside a transaction on that context. They then may register a report petition through a
 * separate PensionContexto and add a BonoActo with an optional detail row. They commit only after
 * all of these steps. Keys for acts, act details and recursos are computed as the current column
 * maximum plus one.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using BonoAsignacionDet_MPE = EvbeLio.PE.Modelo.BonoAsignacionDet_MPE;

namespace EvbeLio.PE.BD
{
    public class BonoRespuestaBD : BaseBD
    {
        /// <summary>
        /// Created in the constructor and set to null in Dispose, so any method called after
        /// disposal finds no context.
        /// </summary>
        private PEPrestacionContexto _pePrestacionContexto;
        public BonoRespuestaBD(Motor motor) : base(motor)
        {
            _pePrestacionContexto = new PEPrestacionContexto(this.Motor);
        }
        /// <summary>
        /// The context is disposed only when disposing is true, but the field is cleared in both
        /// cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pePrestacionContexto?.Dispose();
            }
            _pePrestacionContexto = null;
            base.Dispose(disposing); // Llama a la versión base
        }
        /// <summary>
        /// Returns the first response stored for the prestación, or null when there is none.
        /// </summary>
        public BonoRespuesta_MPE SeleccionarBonoRespuesta(decimal codPrestacion)
        {
            return _pePrestacionContexto.BonoRespuesta_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        /// <summary>
        /// Steps run in a fixed order: save the response, create the optional petition, then add
        /// the act with that petition code. An exception before Commit leaves the using block with
        /// the transaction uncommitted.
        /// </summary>
        public void InsertarRespuesta(BonoRespuesta_MPE modelo, BonoActo_MPE bonoActo, PeticionReporte_M peticionReporte, string usuarioAsignado)
        {
            using (var scope = _pePrestacionContexto.Database.BeginTransaction())
            {
                // Two separate DateTime.Now reads, so creation and modification stamps can differ
                // by a few ticks.
                modelo.FECHACREACION = DateTime.Now;
                modelo.FECHAMODIFICACION = DateTime.Now;
                modelo.USUARIOCREACION = this.Motor.Certificado.Usuario;
                modelo.USUARIOMODIFICACION = this.Motor.Certificado.Usuario;
                _pePrestacionContexto.BonoRespuesta_MPE.Add(modelo);
                _pePrestacionContexto.SaveChanges();
                // Null when peticionReporte is null; the act is then added without a detail row.
                decimal? codPeticion = InsertarPeticionReporte(peticionReporte);
                this.InsertarBonoActo(bonoActo, codPeticion, usuarioAsignado);
                scope.Commit();
            }
        }
        /// <summary>
        /// Adds the act under a new key, then adds an initial detail row only when a petition code
        /// was produced.
        /// </summary>
        private void InsertarBonoActo(BonoActo_MPE bonoActo, decimal? codPeticion, string usuarioAsignado)
        {
            // Without a petition code the act keeps whatever CODPETICION the caller set.
            if (codPeticion.HasValue)
                bonoActo.CODPETICION = codPeticion;
            // The Any check keeps Max off an empty table. An empty table gives code 1, and a
            // maximum of 41 gives 42.
            decimal codigo = 0;
            if (_pePrestacionContexto.BonoActo_MPE.Any())
                codigo = _pePrestacionContexto.BonoActo_MPE.Max(x => x.CODBONOACTO);
            bonoActo.CODBONOACTO = ++codigo;
            _pePrestacionContexto.BonoActo_MPE.Add(bonoActo);
            _pePrestacionContexto.SaveChanges();
            // The detail row uses state "I", the act's own flow code and the assigned user. Its
            // key is the detail maximum plus one, so a maximum of 7 gives 8.
            if (codPeticion.HasValue)
            {
                codigo = 0;
                if (_pePrestacionContexto.BonoActoDet_MPE.Any())
                    codigo = _pePrestacionContexto.BonoActoDet_MPE.Max(x => x.CODBONOACTODET);
                var detalle = new BonoActoDet_MPE()
                {
                    CODBONOACTODET = ++codigo,
                    CODBONOACTO = bonoActo.CODBONOACTO,
                    CODBONOACTOFLUJO = bonoActo.CODBONOACTOFLUJO,
                    ESTADO = "I",
                    USUARIOASIGNADO = usuarioAsignado
                };
                _pePrestacionContexto.BonoActoDet_MPE.Add(detalle);
                _pePrestacionContexto.SaveChanges();
            }
        }
        /// <summary>
        /// The four administrative-act fields are copied onto the stored response only if one
        /// exists for the prestación. A missing response is skipped without error, and the rest
        /// still runs.
        /// </summary>
        public void ActualizarRespuesta(BonoRespuesta_MPE modelo, BonoActo_MPE bonoActo, PeticionReporte_M peticionReporte,
            string usuarioAsignado, bool insertarActo, bool estadoNegado)
        {
            using (var scope = _pePrestacionContexto.Database.BeginTransaction())
            {
                var bono = _pePrestacionContexto.BonoRespuesta_MPE
                   .FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);
                if (bono != null)
                {
                    bono.CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO;
                    bono.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;
                    bono.NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO;
                    bono.MOTIVOACTOADMINISTRATIVO = modelo.MOTIVOACTOADMINISTRATIVO;
                    bono.FECHAMODIFICACION = DateTime.Now;
                    bono.USUARIOMODIFICACION = this.Motor.Certificado.Usuario;
                    _pePrestacionContexto.SaveChanges();
                }
                // A petition and act are added only when estadoNegado is true; otherwise only the
                // response update is committed.
                if (estadoNegado)
                {
                    decimal? codPeticion = InsertarPeticionReporte(peticionReporte);
                    this.InsertarBonoActo(bonoActo, codPeticion, usuarioAsignado);
                }
                scope.Commit();
            }
        }
        /// <summary>
        /// Both codes must match; null when no row has that pair.
        /// </summary>
        public BonoAsignacionDet_MPE SeleccionarBonoAsignacionDet(decimal codPrestacion, decimal codBonoAsignacion)
        {
            return _pePrestacionContexto.BonoAsignacionDet_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODBONOASIGNACION == codBonoAsignacion);
        }
        /// <summary>
        /// Newest first by descending CODPROCESOPRESTACIONBONO; an empty list when the prestación
        /// has none.
        /// </summary>
        public List<ProcesoPrestacionBono_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            return _pePrestacionContexto.ProcesoPrestacionBono_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.CODPROCESOPRESTACIONBONO)
                .ToList();
        }

        /// <summary>
        /// Filters on CODRESULTBONOSTRASLADOS, the same column that SeleccionarPrestacionResultado
        /// uses on its own table.
        /// </summary>
        public BonoResultado_MPE SeleccionarResultadoBono(decimal codPrestacionResultado)
        {
            return _pePrestacionContexto.BonoResultado_MPE
                .FirstOrDefault(x => x.CODRESULTBONOSTRASLADOS == codPrestacionResultado);
        }

        public ResultBonosTraslados_MPE SeleccionarPrestacionResultado(decimal codResultado)
        {
            return _pePrestacionContexto.ResultBonosTraslados_MPE
                .FirstOrDefault(x => x.CODRESULTBONOSTRASLADOS == codResultado);
        }

        /// <summary>
        /// Returns null without touching the database when no petition is given. Otherwise it marks
        /// the referenced report as not requiring a digital signature and takes the next value of
        /// the global "Peticion" sequence from Motor. It assigns that value as the petition key
        /// before adding and saving the petition.
        /// </summary>
        private decimal? InsertarPeticionReporte(PeticionReporte_M peticionReporte)
        {
            decimal? codPeticion = null;
            var contexto = new PensionContexto(this.Motor);
            if (peticionReporte != null)
            {
                var reportePet = contexto.Reporte_MPE
                    .FirstOrDefault(x => x.CODREPORTE == peticionReporte.Reporte.CODREPORTE);
                reportePet.REQUIEREFIRMADIGITAL = "N";
                contexto.SaveChanges();
                // The key is fetched before Add so the new petition row carries it explicitly.
                codPeticion = Convert.ToDecimal(Motor.ValorSecuenciaGlobal("Peticion"));
                peticionReporte.Peticion.CODPETICION = codPeticion.Value;
                contexto.Peticion_MPE.Add(peticionReporte.Peticion);
                contexto.SaveChanges();
            }
            return codPeticion;
        }

        /// <summary>
        /// The inner join drops acts whose flow code has no BonoActoFlujo row.
        /// </summary>
        public List<BonoActoItem_M> SeleccionarBonoActoLista(decimal codPrestacion, string soloPasofinal = "")
        {
            var lista = _pePrestacionContexto.BonoActo_MPE.Join(_pePrestacionContexto.BonoActoFlujo_MPE,
                        pa => pa.CODBONOACTOFLUJO, paf => paf.CODBONOACTOFLUJO, (pa, paf) => new { pa, paf })
                        .Where(x => x.pa.CODPRESTACION == codPrestacion)
                        .Select(x => new BonoActoItem_M() { CodBonoActo = x.pa.CODBONOACTO, BonoActo = x.pa, EsPasoFinal = x.paf.ESPASOFINAL, Paso = x.paf.PASO })
                        .ToList();
            // One query per item finds the state of the detail with the highest CODBONOACTODET.
            // EstadoAADet stays null for acts without details.
            foreach (var item in lista)
            {
                item.EstadoAADet = _pePrestacionContexto.BonoActoDet_MPE
                    .Where(x => x.CODBONOACTO == item.CodBonoActo)
                    .OrderByDescending(x => x.CODBONOACTODET)
                    .FirstOrDefault()?.ESTADO;
            }
            // Only the exact value "S" filters to final-step acts; the default "" or any other
            // value returns the whole list.
            var datos = soloPasofinal == "S" ? lista.Where(x => x.EsPasoFinal == "S").ToList() : lista;
            return datos;

        }
        /// <summary>
        /// True when at least one recurso points to the act.
        /// </summary>
        public bool ExisteRecurso(decimal codBonoActo)
        {
            return _pePrestacionContexto.BonoRecurso_MPE
                .Any(x => x.CODBONOACTO == codBonoActo);
        }

        /// <summary>
        /// Returns the first act with that code, or null when none exists.
        /// </summary>
        public BonoActo_MPE SeleccionarBonoActo(decimal codBonoActo)
        {
            return _pePrestacionContexto.BonoActo_MPE
                .FirstOrDefault(x => x.CODBONOACTO == codBonoActo);
        }
        /// <summary>
        /// Same max-plus-one key as acts, so an empty table yields 1 and a maximum of 12 yields 13.
        /// The row is saved immediately, with no transaction opened here.
        /// </summary>
        public void InsertarBonoRecurso(BonoRecurso_MPE modelo)
        {
            decimal codigo = 0;
            if (_pePrestacionContexto.BonoRecurso_MPE.Any())
                codigo = _pePrestacionContexto.BonoRecurso_MPE.Max(x => x.CODBONORECURSO);
            modelo.CODBONORECURSO = ++codigo;
            _pePrestacionContexto.BonoRecurso_MPE.Add(modelo);
            _pePrestacionContexto.SaveChanges();
        }
    

        /// <summary>
        /// El bono con su información y los nombres de su tipo y subtipo (TIPOPRESTACIONBONO); null si la prestación no es un bono.
        /// </summary>
        public BonoDatosGenerales_M SeleccionarBonoDatosGenerales(decimal codPrestacion)
        {
            // PrestacionInfo is an inner join, so a bono without an info row also returns null.
            // Type and subtype are left joins to the same TipoPrestacionBono_TPE table, so a
            // missing type or subtype leaves only that name null.
            return (from pb in _pePrestacionContexto.PrestacionBono_MPE
                    join pi in _pePrestacionContexto.PrestacionInfo_MPE on pb.CODPRESTACION equals pi.CODPRESTACION
                    join tb in _pePrestacionContexto.TipoPrestacionBono_TPE on pb.CODTIPOBONO equals tb.CODTIPOPRESTACION into tbs
                    from tb in tbs.DefaultIfEmpty()
                    join stb in _pePrestacionContexto.TipoPrestacionBono_TPE on pb.CODSUBTIPOBONO equals stb.CODTIPOPRESTACION into stbs
                    from stb in stbs.DefaultIfEmpty()
                    where pb.CODPRESTACION == codPrestacion
                    select new BonoDatosGenerales_M
                    {
                        PrestacionBono = pb,
                        PrestacionInfo = pi,
                        TipoBono = tb.TIPOPRESTACION,
                        SubTipoBono = stb.TIPOPRESTACION
                    }).FirstOrDefault();
        }
    

        /// <summary>
        /// El resultado (BONORESULTADO) de la respuesta de la prestación; null si no tiene respuesta o resultado.
        /// </summary>
        public BonoResultado_MPE SeleccionarBonoResultado(decimal codPrestacion)
        {
            // The inner join on CODRESULTBONOSTRASLADOS means a response whose result code has no
            // BonoResultado row also yields null.
            return (from r in _pePrestacionContexto.BonoRespuesta_MPE
                    join br in _pePrestacionContexto.BonoResultado_MPE on r.CODRESULTBONOSTRASLADOS equals br.CODRESULTBONOSTRASLADOS
                    where r.CODPRESTACION == codPrestacion
                    select br).FirstOrDefault();
        }
    }
}
