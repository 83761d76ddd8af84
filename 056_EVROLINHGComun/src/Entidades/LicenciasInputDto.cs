/*
 * Groups the three leave kinds as separate optional lists. MP and R entries carry a payment; NR
 * entries do not.
 */
using System.Collections.Generic;

namespace EVROLIN.HG.Comun.Entidades
{
    public class LicenciasInputDto
    {
        public List<LicenciaMPInputDto> LicenciaMP { get; set; }
        public List<LicenciaRInputDto> LicenciaR { get; set; }
        public List<LicenciaNRInputDto> LicenciaNR { get; set; }
    }
}
