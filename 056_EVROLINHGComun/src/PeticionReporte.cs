using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Peticion de un reporte, tal como llega en el ParamXML:
    /// &lt;PeticionReporte&gt;&lt;CodReporte/&gt;&lt;Formato/&gt;&lt;Params&gt;&lt;Param&gt;&lt;Cod/&gt;&lt;Valor/&gt;&lt;TipoDato/&gt;&lt;/Param&gt;...&lt;/Params&gt;&lt;/PeticionReporte&gt;
    /// Se lee con Xml.Deserializar.
    /// </summary>
    [Serializable]
    public class PeticionReporte
    {
        public decimal CodReporte { get; set; }

        public string Formato { get; set; }

        [XmlArray("Params")]
        [XmlArrayItem("Param")]
        public List<Param> Params { get; set; }

        /// <summary>
        /// Parametro de la peticion
        /// </summary>
        [Serializable]
        public class Param
        {
            public decimal Cod { get; set; }

            public string Valor { get; set; }

            public string TipoDato { get; set; }
        }

        /// <summary>
        /// Valor del parametro en la posicion Indice (base 0)
        /// </summary>
        /// <param name="Indice"></param>
        /// <returns></returns>
        public object ResultadoParametro(int Indice)
        {
            // Same reading as the reports' own ResultadoParametro: a date (TipoDato "F") comes as
            // yyyy/MM/dd and is returned as DateTime; any other type is returned as its text. An
            // index past the last Param throws ArgumentOutOfRangeException.
            Param Parametro = Params[Indice];

            if (Parametro.TipoDato == "F")
                return DateTime.ParseExact(Parametro.Valor, "yyyy/MM/dd", null);

            return Parametro.Valor;
        }
    }
}
