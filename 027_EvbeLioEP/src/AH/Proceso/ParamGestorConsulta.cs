using System;
using System.Xml;

namespace EvbeLio.AH.Proceso
{
    /// <summary>
    /// Parametros de una peticion del gestor de consultas (tipo GC), leidos con Xml.Deserializar.
    /// A diferencia de ParamPeticion, la consulta viaja como CDATA y no hay Modulo: el reporte esta en EvbeLio.Rpt.HG.
    /// </summary>
    [Serializable]
    public class ParamGestorConsulta
    {
        public long pCodPeticion { get; set; }

        public bool CterEspeciales { get; set; }

        public bool ArchivoBase { get; set; }

        public string Tipo { get; set; }

        public XmlCDataSection ConsultaSQL { get; set; }
    }
}
