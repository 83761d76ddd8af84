using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.Proceso
{
    /// <summary>
    /// Exportar de los filtros (HGBaseController.Exportar, FiltroEstandarUC.Exportar, CL ConsultaNominaUC): deja una petición
    /// que EvbeLio.EP atiende como AP5 con EvbeLio.Rpt.HG.ExportarFiltro, que lee la consulta del primer parámetro y la
    /// escribe en un CSV de la petición.
    /// </summary>
    public class ExportarFiltroPrc : BasePrc
    {
        public ExportarFiltroPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Crea la petición de exportar la consulta Sql y devuelve su código.
        /// </summary>
        public long GenerarExportar(string Peticion, string CodModulo, string Sql)
        {
            using (PeticionBD bdPeticion = new PeticionBD(Motor))
            {
                long CodPeticion = bdPeticion.Insertar(Peticion, "AP5", string.Empty, "ND", "I", 1, CodModulo);
                PeticionReporte peticionReporte = new PeticionReporte
                {
                    Params = new List<PeticionReporte.Param> { new PeticionReporte.Param { Cod = 1, TipoDato = "T", Valor = Sql } }
                };
                ParamPeticion paramPeticion = new ParamPeticion
                {
                    CodPeticion = CodPeticion,
                    ParamXML = Xml.Serializar(peticionReporte),
                    Modulo = "HG",
                    Tipo = "ExportarFiltro"
                };
                bdPeticion.ActualizarParamXML(CodPeticion, Xml.Serializar(paramPeticion));
                return CodPeticion;
            }
        }
    }
}
