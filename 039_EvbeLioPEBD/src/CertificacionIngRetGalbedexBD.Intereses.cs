/*
 * Builds income-certificate lines for interest on severance pay. CargarConsolidadoIntereses reads
 * a concept code, name and payment state from configuration, then sums one employee's matching
 * severance payments for the year into one line. ConvertirACertificado copies that line into a
 * CertificadoIRGalbedex_MFM by property name. The late-payment sanction loader returns an empty
 * list.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity.SqlServer;
using System.Linq;
using System.Linq.Expressions;

namespace EvbeLio.PE.BD
{
    public partial class CertificacionIngRetGalbedexBD : BaseBD
    {
        public List<CertificadoIRGalbedex_MFM> CargarConsolidadoIntereses(decimal codEmpleado, string vigencia)
        {
            //Leer Configuración
            string conceptoConf = Motor.LeerConfiguracion2("CIR_CLCICES", "PAG_INTERES");
            string nombreConceptoConf = Motor.LeerConfiguracion2("CIR_CLCICESNOM", "NOMBRE");
            // The state defaults to "2"; decimal.Parse throws if the configured text is not
            // numeric.
            decimal estadoPagoCesantia = decimal.Parse(Motor.LeerConfiguracion2("CIR_ESTACIPAG", "2"));
            if (string.IsNullOrWhiteSpace(conceptoConf) || string.IsNullOrWhiteSpace(nombreConceptoConf))
                throw new ApplicationException("Debe configurar el código de concepto defecto de intereses");

            // The year is compared with the year of FECHAPAGOINTERES, so rows without that date
            // never count.
            var valorVigencia = Convert.ToInt32(vigencia);
            // Filtering on one employee and grouping by employee yields at most one group; for
            // example, rows valued 100 and 250 give one line with VALOR 350.
            var consolidado = _contexto.PagoCesantia_MCL
                        .Where(pc =>
                              pc.CODEMPLEADO == codEmpleado &&
                              pc.CODESTADOPAGOCESANTIA == estadoPagoCesantia &&
                              pc.CODTIPOVALORCESANTIA == 2 &&
                              pc.FECHAPAGOINTERES.HasValue &&
                              pc.FECHAPAGOINTERES.Value.Year == valorVigencia).GroupBy(pc => pc.CODEMPLEADO).Select(g => new
                              {
                                  CODCONCEPTO = conceptoConf,
                                  CONCEPTO = nombreConceptoConf,
                                  VALOR = g.Sum(x => x.VALOR),
                                  VIGENCIA = vigencia,
                                  FUENTE = EnumFuenteConsolidacion.Pagos_de_cesantias.ToString(),
                                  CODEMPLEADO = codEmpleado,
                                  NATURALEZA = "I"
                              }).ToList();
            // With no matching payments, no line is returned rather than a zero-valued one.
            if (consolidado.Count == 0)
                return new List<CertificadoIRGalbedex_MFM>();

            var ret = consolidado.Select(x => this.ConvertirACertificado(x)).ToList();

            return ret;
        }

        public List<CertificadoIRGalbedex_MFM> CargarConsolidadoSancionPorMora(decimal codEmpleado, string vigencia)
        {
            // Always empty, so callers get no sanction-for-late-payment lines.
            return new List<CertificadoIRGalbedex_MFM>();
        }

        /// <summary>
        /// Una línea de consolidado como certificado: cada campo pasa al campo del mismo nombre.
        /// </summary>
        private CertificadoIRGalbedex_MFM ConvertirACertificado<T>(T linea)
        {
            var certificado = new CertificadoIRGalbedex_MFM();
            foreach (var origen in typeof(T).GetProperties())
            {
                // A source property with no same-named certificate property, or a null value, is
                // skipped, and the certificate keeps its default.
                var destino = typeof(CertificadoIRGalbedex_MFM).GetProperty(origen.Name);
                var valor = origen.GetValue(linea);
                if (destino != null && valor != null)
                    destino.SetValue(certificado, Convert.ChangeType(valor, Nullable.GetUnderlyingType(destino.PropertyType) ?? destino.PropertyType));
            }
            return certificado;
        }

    }
}
