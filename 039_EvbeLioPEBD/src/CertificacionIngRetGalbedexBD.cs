/*
 * Builds the yearly consolidated severance-pay figures for one employee, split into income and
 * deduction certificate rows. The configured payment states and factor collection codes are read
 * and validated first, and the liquidation results are loaded. Then the employee's prestaciones
 * paid in the given year are matched to their liquidation and deduction details. When a
 * beneficiary document is given, the details can be narrowed to that beneficiary's prestación and
 * scaled by their percentage before both lists go to ConsolidarDetalles.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using LinqKit;

namespace EvbeLio.PE.BD
{
    public partial class CertificacionIngRetGalbedexBD : BaseBD
    {
        private PEPrestacionContexto _contexto;
        private BDContextoPrestacionesEconomicas _contextoPrestacionesEconomicas;
        private PESancionMoraContexto _contextoSancionMora;
        private PensionadoContexto _contextoPensionado;

        /// <summary>
        /// All four contexts are built from the base class's Motor, so they share the same engine
        /// as the rest of BaseBD.
        /// </summary>
        public CertificacionIngRetGalbedexBD(Motor MotorBD) : base(MotorBD)
        { 
            _contexto = new PEPrestacionContexto(Motor);
            _contextoPrestacionesEconomicas = new BDContextoPrestacionesEconomicas(Motor);
            _contextoSancionMora = new PESancionMoraContexto(Motor);
            _contextoPensionado = new PensionadoContexto(Motor);
        }

        /// <summary>
        /// Consolida los valores de pago de todas las cesantías y/o parciales de un empleado en un año de vigencia
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="vigencia"></param>
        /// <param name="codTipoDocumentoBeneficiario"></param>
        /// <param name="numDocumentoBeneficiario"></param>
        /// <returns></returns>
        public List<CertificadoIRGalbedex_MFM> CargarConsolidadoCesantias(decimal codEmpleado, string vigencia, decimal? codTipoDocumentoBeneficiario = null, string numDocumentoBeneficiario = null)
        {
            List<CertificadoIRGalbedex_MFM> certificadosConsolidacion = new List<CertificadoIRGalbedex_MFM>();

            //Estados de pago **
            string codestado = Motor.LeerConfiguracion2("CIR_ESTCESPA", string.Empty);
            if (string.IsNullOrWhiteSpace(codestado))
                throw new ApplicationException("Debe configurar los estados de pago de Cesantías 'CIR_ESTCESPA'");

            //Códigos Colección liquidaciones **
            string strColeccFactores = Motor.LeerConfiguracion2("CIR_CLFCCES", string.Empty);
            // Both collection codes are read here but only checked together below, so either one
            // missing gives the same error.
            string strColeccFactoresDescuentos = Motor.LeerConfiguracion2("CIR_CLFCCESDES", string.Empty);

            // The setting is a comma-separated list, so "3,5" becomes [3, 5]; decimal.Parse throws
            // on any non-numeric entry, before the collection codes are checked.
            List<decimal> estadosPago = codestado.Split(',').Select(decimal.Parse).ToList();

            if (string.IsNullOrWhiteSpace(strColeccFactores) || string.IsNullOrWhiteSpace(strColeccFactoresDescuentos))
                throw new ApplicationException("Debe configurar el código de colección de factores de Cesantías CONFIGURACION2_TH: 'CIR_CLFCCES' - 'CIR_CLFCCESDES'");

            if (estadosPago.Count == 0)
                throw new ApplicationException("Debe configurar los estados de pago de Cesantías CONFIGURACION2_TH: 'CIR_ESTCESPA'");

            List<string> fct_cesantias = ObtenerFactores(strColeccFactores);
            List<string> fct_cesantias_des = ObtenerFactores(strColeccFactoresDescuentos);

            // The vigencia string must hold a plain year number, which is compared with the year
            // of FECHAPAGO.
            decimal anioVigencia = decimal.Parse(vigencia);
            // The "I" and "D" flags go with the income and deduction factor lists, giving two
            // separate result sets keyed by CODPRESTACIONECONOMICA.
            var liquidaciones = ObtenerLiquidacionesCesantias(fct_cesantias, "I");
            var liquidacionesDescuentos = ObtenerLiquidacionesCesantias(fct_cesantias_des, "D");

            // This query is deferred, so the beneficiary join further down composes it into its
            // own database query rather than reusing these rows.
            var prestacionesPagadas = _contextoPrestacionesEconomicas.PrestacionEconomica_MPE
                .Where(pe => pe.CODEMPLEADO == codEmpleado
                && estadosPago.Contains(pe.CODESTADOPRESTACION)
                && pe.FECHAPAGO != null
                && pe.FECHAPAGO.Value.Year == anioVigencia);

            // Each paid prestación is paired with the details of its own liquidation and
            // deduction, found by CODPRESTACIONECONOMICA.
            var detallesyvalores = prestacionesPagadas.Select(pe => new {
                    CODEMPLEADO = pe.CODEMPLEADO,
                    CODPRESTACIONECONOMICA = pe.CODPRESTACIONECONOMICA,
                    DetallesLiquidacion = liquidaciones.FirstOrDefault((LiquidacionResultado x) => x.CODPRESTACIONECONOMICA == pe.CODPRESTACIONECONOMICA).Detalles,
                    DetallesDeduccion = liquidacionesDescuentos.FirstOrDefault((LiquidacionResultado x) => x.CODPRESTACIONECONOMICA == pe.CODPRESTACIONECONOMICA).Detalles }).ToList();

            // By default the certificate covers every paid prestación of the year, flattened into
            // one income list and one deduction list.
            var lstDetalleYvaloresIngresos = detallesyvalores.SelectMany(x => x.DetallesLiquidacion).ToList();
            var lstDetalleYvaloresDeducciones = detallesyvalores.SelectMany(x => x.DetallesDeduccion).ToList();

            //VALIDAR SI TIENE BENEFICIARIOS
            if (codTipoDocumentoBeneficiario != null && !string.IsNullOrWhiteSpace(numDocumentoBeneficiario))
            {
                // Only the first matching beneficiary row among the employee's paid prestaciones of
                // the year is used. If none matches, or it has no percentage, the full values are kept.
                BeneficiarioEducacion beneficiario = (from be in _contextoPrestacionesEconomicas.BeneficiarioEducacion
                                                      join pe in prestacionesPagadas
                                                      on be.CODPRESTACIONECONOMICA equals pe.CODPRESTACIONECONOMICA
                                                      where (decimal?)be.CODTIPODOCUMENTO == codTipoDocumentoBeneficiario
                                                      && be.NUMDOCUMENTO == numDocumentoBeneficiario
                                                      select be).FirstOrDefault();

                if (beneficiario != null)
                {
                    // With a beneficiary found, both lists are replaced by only that prestación's
                    // details, dropping the employee's other prestaciones.
                    var detallesBeneficiario = detallesyvalores.Where(x => x.CODPRESTACIONECONOMICA == beneficiario.CODPRESTACIONECONOMICA).ToList();
                    lstDetalleYvaloresIngresos = detallesBeneficiario.SelectMany(x => x.DetallesLiquidacion).ToList();
                    lstDetalleYvaloresDeducciones = detallesBeneficiario.SelectMany(x => x.DetallesDeduccion).ToList();
                }

                //Aplicar porcentaje
                if (beneficiario?.PORCENTAJE != null)
                {
                    // PORCENTAJE is stored as a whole percent, so 25 gives 0.25 and a VALOR of
                    // 1000 becomes 250.
                    var pct = beneficiario.PORCENTAJE.Value / 100;

                    // The share is applied only to the liquidation the beneficiary is linked to.
                    foreach (var x in lstDetalleYvaloresIngresos)
                        x.VALOR *= pct;

                    // The multiplication changes the detail objects themselves, which are the same
                    // instances held in the liquidation result lists.
                    foreach (var x in lstDetalleYvaloresDeducciones)
                        x.VALOR *= pct;
                }
            }

            // Income and deductions are consolidated separately, and the income rows come first in
            // the returned list.
            certificadosConsolidacion.AddRange(ConsolidarDetalles(lstDetalleYvaloresIngresos, codEmpleado, vigencia, EnumFuenteConsolidacion.None, false, false, false));
            certificadosConsolidacion.AddRange(ConsolidarDetalles(lstDetalleYvaloresDeducciones, codEmpleado, vigencia, EnumFuenteConsolidacion.None, false, false, false));

            return certificadosConsolidacion;
        }
    }
}
