/*
 * Reads and writes pension response data through an Entity Framework context (`PensionContexto`)
 * built from the `Motor` passed to the constructor. Each query method returns the first matching
 * row or projection, or null when nothing matches. `InsertarRespuesta` and `ActualizarRespuesta`
 * each run one transaction on the context's database. Inside it they write the response row, then
 * call `InsertarPeticionReporte`, then `InsertarPensionActo`. The petition code returned by
 * `InsertarPeticionReporte` decides whether the act gets a petition link and a detail row.
 * `Commit` is the last step, so an exception in any of these steps leaves the transaction
 * uncommitted.
 */
using System;
using LinqKit;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.PE;
using PensionResultadoEntidad_MPE = FendaNo.Modelo.PE.TO.PensionResultadoEntidad_MPE_TO;
using PensionResultado_MPE = FendaNo.Modelo.PE.TO.PensionResultado_MPE_TO;
using PensionRespuesta_MPE = FendaNo.Modelo.PE.TO.PensionRespuesta_MPE_TO;

namespace EvbeLio.PE.BD
{
    public class PensionRespuestaBD : BaseBD
    {
        /// <summary>
        /// This instance owns the context: it is created in the constructor and disposed in
        /// `Dispose`, and both transactions and every query go through it.
        /// </summary>
        private PensionContexto _pensionContexto;
        
        public PensionRespuestaBD(Motor motor) : base(motor)
        {
            _pensionContexto = new PensionContexto(this.Motor);
        }

        /// <summary>
        /// The context is disposed only on the managed path (`disposing` true), but the reference
        /// is cleared in both cases before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pensionContexto.Dispose();
            }
            _pensionContexto = null;
            base.Dispose(disposing);
        }

        #region Consultas

        /// <summary>
        /// Returns the response stored for the benefit code, or null when there is none.
        /// </summary>
        public PensionRespuesta_MPE SeleccionarPensionRespuesta(decimal codPrestacion)
        {
            return (from x in _pensionContexto.PensionRespuesta_MPE
                    where x.CODPRESTACION == codPrestacion
                    select x).FirstOrDefault();
        }

        /// <summary>
        /// The response is saved before the petition and act rows are added, and all of them share
        /// the transaction opened here.
        /// </summary>
        public void InsertarRespuesta(PensionRespuesta_MPE modelo, PensionActo_MPE pensionActo, PeticionReporte_M peticionReporte,
            string usuarioAsignado)
        {
            using (var transaction = _pensionContexto.Database.BeginTransaction())
            {
                // Creation and modification stamps start equal: the current local time and the
                // user from the `Motor` certificate.
                modelo.FECHACREACION = DateTime.Now;
                modelo.FECHAMODIFICACION = DateTime.Now;
                modelo.USUARIOCREACION = this.Motor.Certificado.Usuario;
                modelo.USUARIOMODIFICACION = this.Motor.Certificado.Usuario;
                _pensionContexto.PensionRespuesta_MPE.Add(modelo);
                _pensionContexto.SaveChanges();
                decimal? codPeticion = this.InsertarPeticionReporte(peticionReporte);
                this.InsertarPensionActo(pensionActo, codPeticion, usuarioAsignado);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Copies the result code and the code, date, number and reason of each act group onto the
        /// stored response, leaving its creation stamps unchanged.
        /// </summary>
        public void ActualizarRespuesta(PensionRespuesta_MPE modelo, PensionActo_MPE pensionActo, PeticionReporte_M peticionReporte,
            string usuarioAsignado)
        {
            using (var transaction = _pensionContexto.Database.BeginTransaction())
            {
                var resultado = (from x in _pensionContexto.PensionRespuesta_MPE
                                 where x.CODPRESTACION == modelo.CODPRESTACION
                                 select x).FirstOrDefault();
                // When no response exists for `modelo.CODPRESTACION`, nothing is updated, yet the
                // petition and act below are still inserted and committed.
                if (resultado != null)
                {
                    resultado.CODPRESTACIONRESULTADO = modelo.CODPRESTACIONRESULTADO;
                    resultado.CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO;
                    resultado.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;
                    resultado.NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO;
                    resultado.MOTIVOACTOADMINISTRATIVO = modelo.MOTIVOACTOADMINISTRATIVO;
                    resultado.CODACTOADMACLARATORIA = modelo.CODACTOADMACLARATORIA;
                    resultado.FECHAACTOADMACLARATORIA = modelo.FECHAACTOADMACLARATORIA;
                    resultado.NUMEROACTOADMACLARATORIA = modelo.NUMEROACTOADMACLARATORIA;
                    resultado.MOTIVOACTOADMACLARATORIA = modelo.MOTIVOACTOADMACLARATORIA;
                    resultado.CODACTOADMREVOCATORIA = modelo.CODACTOADMREVOCATORIA;
                    resultado.FECHAACTOADMREVOCATORIA = modelo.FECHAACTOADMREVOCATORIA;
                    resultado.NUMEROACTOADMREVOCATORIA = modelo.NUMEROACTOADMREVOCATORIA;
                    resultado.MOTIVOACTOADMREVOCATORIA = modelo.MOTIVOACTOADMREVOCATORIA;
                    resultado.CODACTOADMRECURSO = modelo.CODACTOADMRECURSO;
                    resultado.FECHAACTOADMRECURSO = modelo.FECHAACTOADMRECURSO;
                    resultado.NUMEROACTOADMRECURSO = modelo.NUMEROACTOADMRECURSO;
                    resultado.MOTIVOACTOADMRECURSO = modelo.MOTIVOACTOADMRECURSO;
                    resultado.FECHAMODIFICACION = DateTime.Now;
                    resultado.USUARIOMODIFICACION = this.Motor.Certificado.Usuario;
                    _pensionContexto.SaveChanges();
                }

                // Runs whether or not a response was found.
                decimal? codPeticion = this.InsertarPeticionReporte(peticionReporte);
                this.InsertarPensionActo(pensionActo, codPeticion, usuarioAsignado);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Returns null when `peticionReporte` is null, so the act gets no petition code and no
        /// detail row.
        /// </summary>
        private decimal? InsertarPeticionReporte(PeticionReporte_M peticionReporte)
        {
            decimal? codPeticion = null;
            if (peticionReporte != null)
            {
                // Marks the report row with the same `CODREPORTE` as not needing a digital
                // signature before the petition is created.
                var peticionReporteBD = (from x in _pensionContexto.Reporte_MPE
                        where x.CODREPORTE == peticionReporte.Reporte.CODREPORTE
                        select x).FirstOrDefault();
                peticionReporteBD.REQUIEREFIRMADIGITAL = "N";
                _pensionContexto.SaveChanges();
                // Takes the next value of the global "Peticion" sequence, the same one
                // `InsertarPeticion` uses, so both methods draw from one code space.
                codPeticion = Convert.ToDecimal(this.Motor.ValorSecuenciaGlobal("Peticion"));
                peticionReporte.Peticion.CODPETICION = codPeticion.Value;
                _pensionContexto.Peticion_MPE.Add(peticionReporte.Peticion);
                _pensionContexto.SaveChanges();
            }
            return codPeticion;
        }

        /// <summary>
        /// Assigns a sequence code, saves at once with no transaction of its own, and returns the
        /// assigned code.
        /// </summary>
        public decimal InsertarPeticion(Peticion_MPE peticion)
        {
            peticion.CODPETICION = Convert.ToDecimal(this.Motor.ValorSecuenciaGlobal("Peticion"));
            _pensionContexto.Peticion_MPE.Add(peticion);
            _pensionContexto.SaveChanges();
            return peticion.CODPETICION;
        }

        /// <summary>
        /// Both the act and its detail get their code as the table's current maximum plus one; for
        /// example, a highest `CODPENSIONACTO` of 41 gives 42.
        /// </summary>
        private void InsertarPensionActo(PensionActo_MPE pensionActo, decimal? codPeticion, string usuarioAsignado)
        {
            if (codPeticion.HasValue)
                pensionActo.CODPETICION = codPeticion;
            // An empty table keeps 0 and yields 1, since `Max` over no rows would fail for a
            // non-nullable column.
            decimal codigo = 0;
            if (_pensionContexto.PensionActo_MPE.Any())
                codigo = _pensionContexto.PensionActo_MPE.Max(x => x.CODPENSIONACTO);
            pensionActo.CODPENSIONACTO = ++codigo;
            _pensionContexto.PensionActo_MPE.Add(pensionActo);
            _pensionContexto.SaveChanges();
            // A detail row is written only when a petition was created. It takes the act's code
            // and flow code, state "I" and the assigned user.
            if (codPeticion.HasValue)
            {
                codigo = 0;
                if (_pensionContexto.PensionActoDet_MPE.Any())
                    codigo = _pensionContexto.PensionActoDet_MPE.Max(x => x.CODPENSIONACTODET);
                var pensionActoDet = new PensionActoDet_MPE()
                {
                    CODPENSIONACTODET = ++codigo,
                    CODPENSIONACTO = pensionActo.CODPENSIONACTO,
                    CODPENSIONACTOFLUJO = pensionActo.CODPENSIONACTOFLUJO,
                    ESTADO = "I",
                    USUARIOASIGNADO = usuarioAsignado,
                };
                _pensionContexto.PensionActoDet_MPE.Add(pensionActoDet);
                _pensionContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Looks up the result defined for a pension type and a benefit result code; returns null
        /// on no match.
        /// </summary>
        public PensionResultado_MPE SeleccionarPensionResultado(decimal codTipoPension, decimal codPrestacionResultado)
        {
            return (from x in _pensionContexto.PensionResultado_MPE
                    where x.CODTIPOPENSION == codTipoPension &&
                          x.CODPRESTACIONRESULTADO == codPrestacionResultado
                    select x).FirstOrDefault();
        }

        /// <summary>
        /// Resultado de la respuesta registrada para la prestación (tipo de pensión de la prestación y
        /// resultado de su respuesta); null si la prestación no tiene respuesta.
        /// </summary>
        public PensionResultado_MPE SeleccionarPensionResultado(decimal codPrestacion)
        {
            // The composite join compares two anonymous types, which must have matching member
            // names and types; this is why both sides use the same property names.
            return (from r in _pensionContexto.PensionRespuesta_MPE
                    join pp in _pensionContexto.PrestacionPension_MPE on r.CODPRESTACION equals pp.CODPRESTACION
                    join x in _pensionContexto.PensionResultado_MPE on new { pp.CODTIPOPENSION, r.CODPRESTACIONRESULTADO } equals new { x.CODTIPOPENSION, x.CODPRESTACIONRESULTADO }
                    where r.CODPRESTACION == codPrestacion
                    select x).FirstOrDefault();
        }

        /// <summary>
        /// Same key pair as `SeleccionarPensionResultado`, but reads the entity-level result table.
        /// </summary>
        public PensionResultadoEntidad_MPE SeleccionarPensionResultadoEntidad(decimal codTipoPension, decimal codPrestacionResultado)
        {
            return (from x in _pensionContexto.PensionResultadoEntidad_MPE
                    where x.CODTIPOPENSION == codTipoPension &&
                          x.CODPRESTACIONRESULTADO == codPrestacionResultado
                    select x).FirstOrDefault();
        }

        /// <summary>
        /// Returns the detail row for one benefit within one assignment, or null.
        /// </summary>
        public PensionAsignacionDet_MPE SeleccionarPensionAsignacionDet(decimal codPrestacion, decimal codPensionAsignacion)
        {
            return (from x in _pensionContexto.PensionAsignacionDet_MPE
                    where x.CODPRESTACION == codPrestacion &&
                          x.CODPENSIONASIGNACION == codPensionAsignacion
                    select x).FirstOrDefault();
        }

        /// <summary>
        /// Looks up a benefit result by its code, or null.
        /// </summary>
        public PrestacionResultado_MPE SeleccionarPrestacionResultado(decimal codResultado)
        {
            return (from x in _pensionContexto.PrestacionResultado_MPE
                    where x.CODPRESTACIONRESULTADO == codResultado
                    select x).FirstOrDefault();
        }

        /// <summary>
        /// Prestación de pensión con su información y su tipo de pensión; null si la prestación no existe.
        /// </summary>
        public FendaNo.Modelo.PE.TO.PensionDatosGenerales_M_TO SeleccionarPensionDatosGenerales(decimal codPrestacion)
        {
            // All three joins are inner joins, so a benefit missing its info row or its pension
            // type row also yields null.
            return (from pp in _pensionContexto.PrestacionPension_MPE
                    join pi in _pensionContexto.PrestacionInfo_MPE on pp.CODPRESTACION equals pi.CODPRESTACION
                    join tp in _pensionContexto.TipoPension_MPE on pp.CODTIPOPENSION equals tp.CODTIPOPENSION
                    where pp.CODPRESTACION == codPrestacion
                    select new FendaNo.Modelo.PE.TO.PensionDatosGenerales_M_TO
                    {
                        PrestacionPension = pp,
                        PrestacionInfo = pi,
                        TipoPension = tp
                    }).FirstOrDefault();
        }

        #endregion
    }
}
