/*
 * Extends the empty ModeloReferenciaAjustable with seventeen bool flags. Each flag is named after
 * one basic data field and holds no other data.
 */
namespace FendaNo.Modelo.PE
{
    public class ModeloDatosBasicos : ModeloReferenciaAjustable
    {
        /// <summary>
        /// Every flag defaults to false, so a freshly built instance has no field marked until a
        /// caller sets the ones it needs.
        /// </summary>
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
