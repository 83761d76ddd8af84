/*
 * Looks up deceased people through RegistraduriaBD and marks them in the pensioner tables, split
 * by TipoPersona. Types 1 and 2 go to ReportarFallecidosPensionados, which marks a possible
 * retirement. Every other type goes to ReportarFallecidosRepresentantes, which marks a possible
 * suspension and sets the representative to the inactive state. The single report and the batch of
 * encoded strings both end in those two private methods, and each call opens its own PensionadoPrc
 * on the shared Motor. Death and query dates come from ObtenerDatosRegistraduriaTabla for each
 * document number.
 */
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using Registraduria_MH = EvbeLio.HG.Modelo.Registraduria_MH;

namespace EvbeLio.PP.Proceso
{
    public class RegistraduriaPrc: EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Built once in the constructor on the base class Motor and reused by every method.
        /// </summary>
        private RegistraduriaBD _registraduriaBD;

        public RegistraduriaPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            _registraduriaBD = new RegistraduriaBD(Motor);
        }

        /// <summary>
        /// Passes the filter's document number and person type straight to the data layer.
        /// </summary>
        public List<RegistraduriaFallecidosItem> ObtenerFiltroFallecidosRegistraduria(RegistraduriaFallecidosViewModel modelo)
        {
            return _registraduriaBD.ObtenerFiltroFallecidosRegistraduria(modelo.NumDocumento, modelo.TipoPersona);
        }

        public void ReportarFallecidoIndividual(Decimal numVinculacion, String numeroDocumento, Decimal tipoPersona)
        {
            FallecidoReportarItem fallecido = new FallecidoReportarItem()
            {
                NumVinculacion = numVinculacion,
                NumeroDocumento = numeroDocumento,
                TipoPersona = tipoPersona
            };
            // Wraps the single item in a one-element list so it takes the same path as a batch.
            if (fallecido.TipoPersona == 1 || fallecido.TipoPersona == 2)
                this.ReportarFallecidosPensionados(new List<FallecidoReportarItem>() { fallecido });
            else
                this.ReportarFallecidosRepresentantes(new List<FallecidoReportarItem>() { fallecido });
            
        }

        /// <summary>
        /// Each string holds three '*'-separated fields: vinculation number, document number and
        /// person type. For example, "1234*5678*2" gives NumVinculacion 1234, NumeroDocumento
        /// "5678" and TipoPersona 2.
        /// </summary>
        public void ReportarFallecidosActivacionesYSuspenciones(String[] fallecidos)
        {
            var fallecidosParsed = fallecidos.Select(cadena =>
            {
                string[] partesCadena = cadena.Split('*');
                var fallecido = new FallecidoReportarItem()
                {
                    NumVinculacion = Decimal.Parse(partesCadena[0]),
                    NumeroDocumento = partesCadena[1],
                    TipoPersona = Decimal.Parse(partesCadena[2])
                };

                return fallecido;

            }).GroupBy(x => x.TipoPersona).Select(grupo => new { TipoPersona = grupo.Key, Fallecidos = grupo.Select(x => x).ToList() });

            // GroupBy reads every entry when this loop starts, so a malformed string throws in
            // Decimal.Parse or the index access before any group is reported. Types 1 and 2 form
            // separate groups but both take the pensioner path.
            foreach(var grupoFallecidos in fallecidosParsed)
            {
                switch(grupoFallecidos.TipoPersona)
                {
                    case 1:
                    case 2:
                        this.ReportarFallecidosPensionados(grupoFallecidos.Fallecidos);
                        break;
                    default:
                        this.ReportarFallecidosRepresentantes(grupoFallecidos.Fallecidos);
                        break;
                }
            }
        }

        //Llamado independiente para reportar los pensionados
        private void ReportarFallecidosPensionados(List<FallecidoReportarItem> fallecidos)
        {
            using (var pensionadoBD = new PensionadoPrc(Motor))
            {
                // Action type 8 supplies the retirement cause and the action code. If no such
                // action exists, the ?. operators pass nulls instead.
                PensionadoAccion_MPP accionSuspension = pensionadoBD.SeleccionarPensionadoAccionXTipo(8)?.FirstOrDefault();
                foreach(var fallecido in fallecidos)
                {
                    // The death date and the query date come from the registry table row for this
                    // document.
                    Registraduria_MH datosRegistraduria = this._registraduriaBD.ObtenerDatosRegistraduriaTabla(fallecido.NumeroDocumento);
                    pensionadoBD.MarcarPosibleRetiro(fallecido.NumVinculacion, accionSuspension?.CODCAUSARETIRO, datosRegistraduria.FECHADEFUNCION, accionSuspension?.CODPENSIONADOACCION, datosRegistraduria.FECHACONSULTA);
                }
               
            }
        }

        private void ReportarFallecidosRepresentantes(List<FallecidoReportarItem> fallecidos)
        {
            using (var pensionadoBD = new PensionadoPrc(Motor))
            {
                // Se sacan datos para posible suspensión de representantes
                PensionadoAccion_MPP accionSuspension = pensionadoBD.SeleccionarPensionadoAccionXTipo(9)?.FirstOrDefault();
                // The inactive state and the document type are read from configuration, defaulting
                // to 2 and 14. Decimal.Parse throws if a configured value is not numeric.
                Decimal estadoInactivo = Decimal.Parse(Motor.LeerConfiguracion2("PENRPTE_ESTIN", "2"));
                Decimal tipoDocumento = Decimal.Parse(Motor.LeerConfiguracion2("PENACTSUS_CODTDAA", "14"));

                using (PensionadoRepresentantePrc representantePRC = new PensionadoRepresentantePrc(Motor))
                {
                    // Se reportan los fallecidos
                    foreach (var fallecido in fallecidos)
                    {
                        Registraduria_MH datosRegistraduria = this._registraduriaBD.ObtenerDatosRegistraduriaTabla(fallecido.NumeroDocumento);
                        // Action type 9 supplies the labour situation, novelty and action codes
                        // for the suspension.
                        pensionadoBD.MarcarPosibleSuspension(fallecido.NumVinculacion, accionSuspension?.CODSITUACIONLABORAL, accionSuspension?.CODVINCULACIONNOVEDAD, datosRegistraduria.FECHADEFUNCION, accionSuspension?.CODPENSIONADOACCION, datosRegistraduria.FECHACONSULTA);
                        // When the registry row has no death date, the current time is used as the
                        // state change date.
                        representantePRC.CambiarEstadoRepresentante(fallecido.NumeroDocumento, estadoInactivo, tipoDocumento, fallecido.NumVinculacion, datosRegistraduria.FECHADEFUNCION ?? DateTime.Now);
                    }
                }
            }
        }
    }
}
