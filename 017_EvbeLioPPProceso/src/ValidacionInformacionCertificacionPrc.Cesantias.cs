/*
 * Collects the severance payment data used when validating an employee certification. It sums
 * internal and external payments per period and overall, works out a fund balance by one of two
 * configured methods, and loads salary history either locally or from a remote API. It also picks
 * the current entity. The methods share the instance's `Motor`, `_validacionInformacionBD`,
 * `_certificacionPrc` and `_procesoCertificacionPrc`, and most lookups hand straight off to them.
 */
using EvbeLio.CL.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using FNA_MCL = EvbeLio.CL.Modelo.FNA_MCL;
using ValidacionInformacionBD = EvbeLio.PP.BD.ValidacionInformacionBD;

namespace EvbeLio.PP.Proceso
{
    public partial class ValidacionInformacionCertificacionPrc : BasePrc
    {
        //Pago cesantias
        public PagoCesantia_M CargarPagosCesantias2(decimal codEmpleado)
        {
            List<PagoCesantia_MCL> ListaPagosCesantias = SeleccionarPagosCesantias(codEmpleado);
            // Both lists start empty, so callers get empty collections rather than null when the
            // employee has no payment records.
            PagoCesantia_M PagoCesantias = new PagoCesantia_M()
            {
                PagoCesantiaLista = new List<PagoCesantiaItem_M>(),
                PagoCesantiaLista2 = new List<PagoCesantia_MCL>(),
            };

            if (ListaPagosCesantias != null && ListaPagosCesantias.Any())
            {
                PagoCesantias.PagoCesantiaLista2 = ListaPagosCesantias;
                // Each distinct period yields one summary item. Rows of type 1 count as severance
                // and rows of type 2 as interest, and any other type code is left out of both
                // sums.
                var Periodos = ListaPagosCesantias.Select(x => x.PERIODO).Distinct();

                foreach (var periodo in Periodos)
                {
                    // Example: a period with type 1 rows of 100 and 50 and a type 2 row of 12
                    // gives ValorCesantias 150 and ValorIntereses 12.
                    var valoresCesantias = ListaPagosCesantias.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR);
                    var valoresInteres = ListaPagosCesantias.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR);

                    PagoCesantias.PagoCesantiaLista.Add(new PagoCesantiaItem_M()
                    {
                        Periodo = periodo,
                        ValorCesantias = valoresCesantias ?? 0,
                        ValorIntereses = valoresInteres ?? 0,
                    });
                }

                // The overall totals are computed over every internal row, not taken from the
                // per-period items.
                PagoCesantias.TotalCesantias = ListaPagosCesantias.Where(x => x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR) ?? 0;
                PagoCesantias.TotalIntereses = ListaPagosCesantias.Where(x => x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR) ?? 0;
            }

            // External records go through the same aggregation and are appended. A period found in
            // both sources therefore yields two separate items in PagoCesantiaLista; they are not
            // merged.
            using (new ValidacionInformacionBD(Motor))
            {
                ListaPagosCesantias = _validacionInformacionBD.SeleccionarPagosCesantiasExternas(codEmpleado);

                if (ListaPagosCesantias != null && ListaPagosCesantias.Any())
                {
                    // When internal records existed, PagoCesantiaLista2 is the very list returned
                    // for them, so AddRange extends that list in place.
                    PagoCesantias.PagoCesantiaLista2.AddRange(ListaPagosCesantias);
                    var Periodos = ListaPagosCesantias.Select(x => x.PERIODO).Distinct();

                    foreach (var periodo in Periodos)
                    {
                        var valoresCesantias = ListaPagosCesantias.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR);
                        var valoresInteres = ListaPagosCesantias.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR);

                        PagoCesantias.PagoCesantiaLista.Add(new PagoCesantiaItem_M()
                        {
                            Periodo = periodo,
                            ValorCesantias = valoresCesantias ?? 0,
                            ValorIntereses = valoresInteres ?? 0,
                        });
                    }

                    // These add to the internal totals, which stay at their initial value when no
                    // internal records were found.
                    PagoCesantias.TotalCesantias = PagoCesantias.TotalCesantias + (ListaPagosCesantias.Where(x => x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR) ?? 0);
                    PagoCesantias.TotalIntereses = PagoCesantias.TotalIntereses + (ListaPagosCesantias.Where(x => x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR) ?? 0);
                }
            }

            return PagoCesantias;
        }

        public List<PagoCesantia_MCL> SeleccionarPagosCesantias(decimal codEmpleado)
        {
            return _validacionInformacionBD.SeleccionarPagosCesantias(codEmpleado);
        }


        /// <summary>
        /// The SALDO_FNA setting defaults to "2". Only the value "1" selects the first method; any
        /// other value uses the second.
        /// </summary>
        public decimal? SaldoFNACes(decimal codTipoDocumento, string numeroDocumento)
        {
            var versionCalculo = Motor.LeerConfiguracion2("SALDO_FNA", "2");

            // verificamos como se calcula el saldo del fondo para tomar el valor que mas se ajuste
            if (versionCalculo == "1")
                return SaldoFNA_v1(codTipoDocumento, numeroDocumento);

            return SaldoFNA_v2(codTipoDocumento, numeroDocumento);
        }


        /// <summary>
        /// Resolves the person's document from the economic benefit record. It returns null when
        /// that record does not exist.
        /// </summary>
        private decimal? SaldoFNA_v1(decimal codPrestacionEconomica)
        {
            var prestacionInformacion = SeleccionarPrestacionInformacion(codPrestacionEconomica);

            if (prestacionInformacion == null)
                return null;

            return SaldoFNA_v1(prestacionInformacion.CODTIPODOCUMENTO, prestacionInformacion.NUMDOCUMENTO);
        }

        private decimal? SaldoFNA_v1(decimal codTipoDocumento, string numeroDocumento)
        {
            // The document number must be numeric because it is converted to decimal for the
            // lookup. A non-numeric value yields null instead of throwing.
            if (!Validar.EsNumero(numeroDocumento))
                return null;

            var valorPagosCesantiasFNA = SeleccionarPagosCesantiasFNA(codTipoDocumento, Convert.ToDecimal(numeroDocumento));

            // The result is the sum of the balances of all returned rows, or null when the query
            // returns no list.
            return valorPagosCesantiasFNA?.Sum(x => x.SALDO);
        }

        /// <summary>
        /// Same resolution as the first method's overload, but it hands off to the second
        /// calculation.
        /// </summary>
        private decimal? SaldoFNA_v2(decimal codPrestacionEconomica)
        {
            var prestacionInformacion = SeleccionarPrestacionInformacion(codPrestacionEconomica);

            if (prestacionInformacion == null)
                return null;
            
            return SaldoFNA_v2(prestacionInformacion.CODTIPODOCUMENTO, prestacionInformacion.NUMDOCUMENTO);
        }

        private decimal? SaldoFNA_v2(decimal codTipoDocumento, string numeroDocumento)
        {
            // Unlike the first method, a missing interest result here yields 0 rather than null.
            // Only a non-numeric document still returns null.
            if (!Validar.EsNumero(numeroDocumento))
                return null;

            using (var interesesCesantiasPrc = new InteresesCesantiasPrc(Motor))
            {
                // The balance comes from the total fund balance that the interest calculation
                // reports for this document.
                var valoresIntereses = interesesCesantiasPrc.ObtenerInteresesFNA(codTipoDocumento, Convert.ToDecimal(numeroDocumento), null, false);

                return valoresIntereses?.SaldoTotalFNA ??
                       0;  // Se resetea en caso de no encontrar datos
            }
        }
        public PrestacionInformacion_MPE SeleccionarPrestacionInformacion(decimal codPrestacionEconomica)
        {
            return _validacionInformacionBD.SeleccionarPrestacionInformacion(codPrestacionEconomica);
        }

        public List<FNA_MCL> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento)
        {
            return _validacionInformacionBD.SeleccionarPagosCesantiasFNA(codTipoDocumento, numeroDocumento);
        }


        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarialApi(decimal codCertificacion, decimal codEmpleado)
        {
            // If the certification is not found, the history is fetched through the API using the
            // given employee code. Otherwise the local consolidated history is read for the
            // certification's own employee, and the codEmpleado argument is ignored.
            var certificacion = _certificacionPrc.Seleccionar(codCertificacion);

            if (certificacion == null)
                return ConsultarHistoriaSalarialXApi(codEmpleado);

            using (var slcHistoriaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
            {
                return slcHistoriaSalConsolidadaPrc.SeleccionarListaXEmpleado(certificacion.CODEMPLEADO);
            }
        }

        public List<HistoriaSalConsolidada_MPP> ConsultarHistoriaSalarialXApi(decimal codEmpleado)
        {
            var _historia = new List<HistoriaSalConsolidada_MPP>();

            // verificacion de si esta habilitado el uso de la API por certificacion y tiene conexion valida
            using (var prestacionEconomicaBD = new PrestacionEconomicaBD(Motor))
            {
                // Only the first paying entity flagged USARAPI = "S" is considered. The API is
                // used only when both that entity exists and CERT_HABAPISAL is "S"; otherwise the
                // list returned is empty.
                var certificacionEntidadPagadora = prestacionEconomicaBD.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");

                if (certificacionEntidadPagadora == null || Motor.LeerConfiguracion2("CERT_HABAPISAL", "N") != "S")
                    return _historia;

                // Without a connection record for that entity there is nothing to call, so the
                // list returned is empty.
                var conexion = prestacionEconomicaBD.SeleccionarConexion(certificacionEntidadPagadora.CODCONEXION);

                if (conexion == null)
                    return _historia;

                // Configuracion de API
                var ConfigEndPoint = Motor.LeerConfiguracion2("API_CERTHISSAL", "api/Certificacion/V1/CargarHistoriaSalarial");

                var request = new CargarHistoriaSalarialCertRequest()
                {
                      CodEmpleado   = codEmpleado,                 
                };

                // The empty default list is replaced by whatever the HTTP client returns for the
                // request.
                _historia = _certificacionPrc.ClienteHttpPrestaciones<List<HistoriaSalConsolidada_MPP>, CargarHistoriaSalarialCertRequest>(
                    ConfigEndPoint,
                    request,
                    conexion);
            }

            return _historia;
        }

        public EvbeLio.PP.Modelo.Entidad_MH CargarEntidadActual()
        {
            var entidades = _procesoCertificacionPrc.CargarEntidades();

            // Picks the entity whose connection code matches the entity of the current
            // certificate. It returns null when none matches.
            return entidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
        }
    }
}
