using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.Proceso
{
    /// <summary>
    /// Corre las peticiones de reportes que crean las pantallas (ReportesUC, EL SolicitarReporteUC, DepuracionReportesUC,
    /// GestorConsultaUC). GestorConsultaUC (HG) la nombra con el nombre anterior del producto, Humano.Rpt.Proceso.
    /// </summary>
    public class ReportePrc : BasePrc
    {
        public ReportePrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Deja en la petición (tipo GC, creada por el gestor de consultas) los parámetros que lee EvbeLio.EP para
        /// una GC (ParamGestorConsulta: pCodPeticion, CterEspeciales, ArchivoBase, Tipo, ConsultaSQL) con los que
        /// lee EvbeLio.Rpt.HG.GestorConsulta (Separador). Con la cola del gestor activa (configuración 119) la petición
        /// queda para EvbeLio.EP; sin ella, la consulta se genera aquí.
        /// </summary>
        public void EjecutarConsultaPRC(long CodPeticion, bool CterEspeciales, bool ArchivoBase, string ConsultaSQL, bool ActivoColaGestorConsultas, string CodConsultaBase, string Separador)
        {
            string sParamXML = "<?xml version='1.0' encoding='UTF-8' ?>" +
                               "<ParamGestorConsulta>" +
                               string.Format("<pCodPeticion>{0}</pCodPeticion>", CodPeticion) +
                               string.Format("<CterEspeciales>{0}</CterEspeciales>", CterEspeciales ? "true" : "false") +
                               string.Format("<ArchivoBase>{0}</ArchivoBase>", ArchivoBase ? "true" : "false") +
                               "<Tipo>GestorConsulta</Tipo>" +
                               string.Format("<ConsultaSQL><![CDATA[{0}]]></ConsultaSQL>", ConsultaSQL) +
                               string.Format("<CodConsultaBase>{0}</CodConsultaBase>", CodConsultaBase) +
                               string.Format("<Separador>{0}</Separador>", Separador) +
                               "</ParamGestorConsulta>";

            using (PeticionBD bdPeticion = new PeticionBD(Motor))
            {
                bdPeticion.ActualizarParamXML(CodPeticion, sParamXML);
            }

            if (!ActivoColaGestorConsultas)
            {
                using (EvbeLio.Rpt.HG.GestorConsulta gestorConsulta = new EvbeLio.Rpt.HG.GestorConsulta(Motor))
                {
                    gestorConsulta.Inicializar(CodPeticion, CterEspeciales, ArchivoBase, ConsultaSQL);
                    gestorConsulta.Ejecutar();
                }
            }
        }
    
        /// <summary>
        /// Corre una petición de reporte que la pantalla dejó en Proceso (P), con su PeticionReporte en ParamXML.
        /// Los reportes no estructurados (AP1, PR1) se corren aquí con HerramientasReportes. Los demás quedan con los
        /// parámetros que lee EvbeLio.EP (ParamPeticion: el reporte es EvbeLio.Rpt.[CodModulo].[ObjetoBD]); con
        /// Encolar (configuración 119) la petición pasa a Inicial para EvbeLio.EP, si no el reporte se corre aquí.
        /// </summary>
        public void ProcesarPeticion(string ParamXML, long CodPeticion, bool CterEspeciales, bool ArchivoBase, bool Encolar)
        {
            PeticionReporte peticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            int CodReporte = Convert.ToInt32(peticionReporte.CodReporte);

            using (ReporteBD bdReporte = new ReporteBD(Motor))
            using (PeticionBD bdPeticion = new PeticionBD(Motor))
            {
                bdReporte.CargarReporte(CodReporte);
                ReporteDs.ReporteRow reporte = bdReporte.dsReporte.Reporte[0];

                if (reporte.Tipo == "AP1" || reporte.Tipo == "PR1")
                {
                    bdReporte.CargarParametros(CodReporte);
                    foreach (PeticionReporte.Param param in peticionReporte.Params)
                    {
                        ReporteDs.ParametroRow parametro = bdReporte.dsReporte.Parametro.FindByCodParametro(param.Cod);
                        if (parametro != null)
                            parametro.Valor = param.Valor;
                    }
                    HerramientasReportes prcHerramientas = new HerramientasReportes(Motor);
                    prcHerramientas.inicializar(CodPeticion, bdReporte, CterEspeciales, reporte.Preparar, reporte.Tipo);
                    prcHerramientas.EjecutarAP1();
                    return;
                }

                ParamPeticion paramPeticion = new ParamPeticion(ParamXML, CodPeticion, CterEspeciales, ArchivoBase, reporte.CodModulo, reporte.ObjetoBD);
                bdPeticion.ActualizarParamXML(CodPeticion, Xml.Serializar(paramPeticion));

                if (Encolar)
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Inicial, "En cola");
                    return;
                }

                Type tipoReporte = typeof(HerramientasReportes).Assembly.GetType("EvbeLio.Rpt." + reporte.CodModulo + "." + reporte.ObjetoBD);
                if (tipoReporte == null)
                    throw new ApplicationException("No se puede encontrar la clase EvbeLio.Rpt." + reporte.CodModulo + "." + reporte.ObjetoBD);
                IArchivosPLanos iReporte = (IArchivosPLanos)Activator.CreateInstance(tipoReporte, Motor);
                iReporte.Inicializar(ParamXML, CodPeticion, CterEspeciales, ArchivoBase);
                iReporte.Ejecutar();
            }
        }
    }
}
