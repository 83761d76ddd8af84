using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.Proceso
{
    /// <summary>
    /// Corre las peticiones de reportes que crean las pantallas. GestorConsultaUC (HG) la nombra con el nombre anterior
    /// del producto, Humano.Rpt.Proceso.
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
    }
}
