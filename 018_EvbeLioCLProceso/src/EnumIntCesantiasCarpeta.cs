/*
 * Lists folder kinds, each tied by the EnumValorCadena attribute to a string value.
 */
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Comun;
using System.Xml.Serialization;
using EvbeLio.AH.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.SS.BD;

namespace EvbeLio.CL.Proceso
{
    public enum EnumIntCesantiasCarpeta
    {
        [EnumValorCadena("")]       
        Galbedex,
        /// <summary>
        /// The escaped backslash gives a value of Entidad followed by one trailing backslash
        /// character.
        /// </summary>
        [EnumValorCadena("Entidad\\")]        
        Entidad,
        /// <summary>
        /// Support documents of a candidate (CandidatoIntCesantiasController); prefix written like Entidad's.
        /// </summary>
        [EnumValorCadena("Candidato\\")]
        Candidato
    }
}
