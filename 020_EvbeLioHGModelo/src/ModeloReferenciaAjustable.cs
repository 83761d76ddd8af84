/*
 * Defines an empty base type and one subclass holding seventeen bool flags. Every flag starts
 * false, so a new ModeloDatosBasicos marks nothing until particular flags are set to true.
 */
namespace EvbeLio.HG.Modelo
{
    /// <summary>
    /// It has no members, so code holding a value through this type must downcast it to
    /// ModeloDatosBasicos to read any flag.
    /// </summary>
    public class ModeloReferenciaAjustable
    {
    }

    public class ModeloDatosBasicos:ModeloReferenciaAjustable
    {
        public bool NOMBRE1 { get; set; } = false;
        public bool NOMBRE2 { get; set; } = false;
        public bool APELLIDO1 { get; set; } = false;
        public bool APELLIDO2 { get; set; } = false;
        public bool PROFESION { get; set; } = false;
        public bool DIRECCION { get; set; } = false;
        public bool TELEFONO { get; set; } = false;
        public bool SEXO { get; set; } = false;
        public bool LIBRETA { get; set; } = false;
        public bool DISTRITO { get; set; } = false;
        public bool ESTADOCIVIL { get; set; } = false;
        public bool NUMDOCUMENTO { get; set; } = false;
        public bool CIUDADNACIMIENTO { get; set; } = false;
        public bool LIBRETACLASE { get; set; } = false;
        public bool CIUDADRESIDENCIA { get; set; } = false;
        public bool GRUPOSANGUINEO { get; set; } = false;
        public bool CIUDADEXPEDICION { get; set; } = false;
    }

   
}
