using System;

namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Parametros de una peticion encolada: el proceso o reporte a instanciar (Modulo, Tipo) y su
    /// PeticionReporte en ParamXML. Se lee con Xml.Deserializar.
    /// </summary>
    [Serializable]
    public class ParamPeticion
    {
        public ParamPeticion()
        {
        }

        public ParamPeticion(string paramXML, long codPeticion, bool cterEspeciales, bool archivoBase, string modulo, string tipo)
        {
            ParamXML = paramXML;
            CodPeticion = codPeticion;
            CterEspeciales = cterEspeciales;
            ArchivoBase = archivoBase;
            Modulo = modulo;
            Tipo = tipo;
        }

        public long CodPeticion { get; set; }

        public bool CterEspeciales { get; set; }

        public bool ArchivoBase { get; set; }

        public string ParamXML { get; set; }

        public string Modulo { get; set; }

        public string Tipo { get; set; }
    }
}
