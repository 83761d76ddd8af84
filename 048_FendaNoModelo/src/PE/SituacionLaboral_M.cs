/*
 * Holds seven strings of an employee's labor situation, from RegimenCesantia and RegimenPension
 * down to Ciudad and Departamento; no codes are kept.
 */
namespace FendaNo.Modelo.PE
{
    public class SituacionLaboral_M
    {
        public string RegimenCesantia { get; set; }
        public string RegimenPension { get; set; }

        public string CargoEmpresa { get; set; }
        public string CargoNivel { get; set; }
        public string Dependencia { get; set; }

        public string Ciudad { get; set; }
        public string Departamento { get; set; }

    }
}
