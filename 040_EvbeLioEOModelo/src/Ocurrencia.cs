/*
 * Ocurrencia gathers the key fields CodDependencia, CodCargoEmpresa, Consecutivo and
 * OcurrenciaNumero with several bool flags. It also holds two nested detail objects, Docentes and
 * Directivos, which are created with each Ocurrencia and stay non-null unless reassigned.
 * OcurrenciaExistentes repeats the key fields, and Traslado has no members.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.EO.Modelo
{
    public class Ocurrencia
    {
        public string PlantaViabilizadaTipo { get; set; }
        public string CodCargoTipo { get; set; }
        public string CodEmpleadoRes { get; set; }
        public string EmpleadoRes { get; set; }
        /// <summary>
        /// FECHARes is a nullable DateTime, while FecInicio and FecFinal below are strings, so
        /// their format is whatever the caller writes.
        /// </summary>
        public DateTime? FECHARes { get; set; }
        public bool EsReserva { get; set; }
        /// <summary>
        /// CodMotivo is a string, while MotivoOcurrencia_MEO holds its code as a decimal
        /// CODMOTIVOOCURRENCIA, so the two do not compare directly without conversion.
        /// </summary>
        public string CodMotivo { get; set; }
        public string OBS { get; set; }

        /// <summary>
        /// Only DirectivosDocentes and Administrativos carry NotMapped; the other bool flags, such
        /// as BloquearTodo, have no such attribute.
        /// </summary>
        [NotMapped]
        public bool DirectivosDocentes { get; set; }

        [NotMapped]
        public bool Administrativos { get; set; }
        public bool BloquearTodo { get; set; }
        public bool MostrarEsReserva { get; set; }
        public string Modo { get; set; }
        public string OcurrenciaNumero { get; set; }
        public string CodDependencia { get; set; }
        public string CodCargoEmpresa { get; set; }
        public string Consecutivo { get; set; }
        public string FecInicio { get; set; }
        public string FecFinal { get; set; }
        public bool EsEliminada { get; set; }
        //Datos Docentes
        public Docentes DataDocentes { get; set; } = new Docentes();
        //Datos Directivos
        public Directivos DataDirectivos { get; set; } = new Directivos();
    }

    public class OcurrenciaExistentes
    {
        public string Ocurrencia { get; set; }
        public string CodDependencia { get; set; }
        public string CodCargoEmpresa { get; set; }
        public string Consecutivo { get; set; }
        public string CodDependenciaProcess { get; set; }
    }

    public class Docentes
    {
        public string Jornada { get; set; }
        public string NivelEnsen { get; set; }
        public string Perfil { get; set; }
        public string Proyecto { get; set; }
        public string CodOcurrencia { get; set; }
        public string ModoOcurrencia { get; set; }
        public string currenciaAnterior { get; set; }
    }

    public class Directivos
    {
        public string NivelJerarquico { get; set; }
        public string Grado { get; set; }
        public string CodFuncion { get; set; }
    }

    public class Traslado
    {
    }
}
