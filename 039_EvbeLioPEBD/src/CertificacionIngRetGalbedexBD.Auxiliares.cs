/*
 * Lists an employee's certificate requests for the report code configured under CIR_CODREP in
 * module "EL", attaches report parameters to each, and returns them newest first. The private
 * helpers work on the shared _contexto: one deletes an employee's stored consolidated rows for a
 * period and saves at once, two look up factor or concept codes by collection, and
 * ConsolidarDetalles folds payroll detail lines into consolidated rows without adding them to the
 * context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.PE.BD
{
    public partial class CertificacionIngRetGalbedexBD : BaseBD
    {
        public List<PeticionArchivoCert_M> CargarPeticionesCertificadoIR(Decimal codEmpleado)
        {
            // Decimal.Parse throws FormatException when the configured value is not numeric.
            var codigoReporte = Decimal.Parse(Motor.LeerConfiguracion2("CIR_CODREP", "1"));
            var response = _contexto.Peticion_MPE
                .Where(x => x.USUARIO == codEmpleado.ToString()
                            && x.CODREPORTE == codigoReporte
                            && x.CODMODULO == "EL")
                .Select(x => new PeticionArchivoCert_M
                {
                    CodPeticion = x.CODPETICION,
                    FechaIni = x.FECHAINI,
                    Peticion = x.PETICION,
                    Estado = x.ESTADO,
                    EstadoDescripcion = x.ESTADODESCRIPCION,
                }).ToList();
            
            // Every request gets the same parameters, built only from the employee code, but each
            // receives its own VariablesRETFO and dictionary.
            response.ForEach(x => 
            {
                VariablesRETFO variables = new VariablesRETFO
                {
                    PCODEMPLEADO = codEmpleado
                };
                x.Parameters = ConstruirParametrizadosFromVariableRETFO(variables);
            });
            
            // Sorting happens in memory after loading; requests with equal FechaIni keep their
            // query order.
            return response.OrderByDescending(x => x.FechaIni).ToList();
        }
        
        #region Auxiliares
        
        /// <summary>
        /// Nombre y valor de cada variable del reporte, en el orden en que se declaran.
        /// </summary>
        private Dictionary<string, object> ConstruirParametrizadosFromVariableRETFO(VariablesRETFO variables)
        {
            // Keys are the property names of VariablesRETFO, values their current values, with
            // null for unset reference properties.
            return variables.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(variables));
        }
        
        private void EliminarConsolidado(Decimal codEmpleado, String vigencia)
        {
            var existeConLibranza = _contexto.CertificadoIRGalbedex_MFM.Any(x => x.CODEMPLEADO == codEmpleado && x.VIGENCIA == vigencia);
            // Returns without calling SaveChanges when nothing matches.
            if (!existeConLibranza) return;
            
            _contexto.CertificadoIRGalbedex_MFM.RemoveRange(_contexto.CertificadoIRGalbedex_MFM.Where(x => x.CODEMPLEADO == codEmpleado && x.VIGENCIA == vigencia));
            // SaveChanges also commits any other pending changes tracked by _contexto.
            _contexto.SaveChanges();
        }

        private List<String> ObtenerFactores(String codColeccion)
        {
            return _contexto.ColeccionFactor_MPE
                .Where(cf => cf.CODCOLECCIONFACTOR == codColeccion)
                .Select(cf => cf.CODFACTOR)
                .ToList();
        }

        private List<String> ObtenerConceptos(List<String> colecciones)
        {
            // The list becomes an IN filter; an empty list returns no codes, and a concept in
            // several collections appears once per collection.
            return _contexto.ColeccionConcepto_MCL
                .Where(cc => colecciones.Contains(cc.CODCOLECCION))
                .Select(cc => cc.CODCONCEPTO)
                .ToList();
        }

        private List<CertificadoIRGalbedex_MFM> ConsolidarDetalles(
            List<LiquidacionDetalle> detalles,
            Decimal codEmpleado,
            String vigencia,
            EnumFuenteConsolidacion fuente,
            Boolean buscarConcepto = false,
            Boolean esEmbargo      = false,
            Boolean esLibranza     = false)
        {
            Dictionary<string, string> conceptosDic = null;
            if (buscarConcepto)
            {
                // Names are fetched only for the distinct codes in the details; ToDictionary
                // throws if Concepto_MCL holds a code twice.
                var codigosConceptos = detalles.Select(d => d.CODIGO).Distinct().ToList();
                conceptosDic = _contexto.Concepto_MCL
                    .Where(c => codigosConceptos.Contains(c.CODCONCEPTO))
                    .ToDictionary(c => c.CODCONCEPTO, c => c.CONCEPTO);
            }

            // One row per code and nature pair, e.g. lines (A, D, 100), (A, D, 50) and (A, C, 30)
            // give two rows with VALOR 150 and 30.
            var detallesAgrupados = detalles
                .GroupBy(x => new { x.CODIGO, x.NATURALEZA })
                .Select(g =>
                {
                    string concepto;

                    // CONCEPTO is "" when names were not requested or the code has no name.
                    return new CertificadoIRGalbedex_MFM
                    {
                        CODCONCEPTO = g.Key.CODIGO,
                        CONCEPTO    = conceptosDic != null && conceptosDic.TryGetValue(g.Key.CODIGO, out concepto)
                                     ? concepto
                                     : "",
                        VALOR       = g.Sum(x => x.VALOR),
                        VIGENCIA    = vigencia,
                        FUENTE      = fuente.ToString(),
                        CODEMPLEADO = codEmpleado,
                        NATURALEZA  = g.Key.NATURALEZA,
                        ESEMBARGO   = esEmbargo ? "S" : "N",
                        ESLIBRANZA  = esLibranza ? "S" : "N",
                    };
                });

            return detallesAgrupados.ToList();
        }
        
        #endregion
    }
}
