/*
 * Gathers prestación and acto codes, pension type code and text, employee, a PeticionArchivo, the
 * detail item list, the current detail record, the assigned user and five bool switches.
 */
using System.Collections.Generic;


namespace FendaNo.Modelo.PE.TO
{
    public class PensionActoDet_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodPensionActo { get; set; }
        public decimal CodTipoPension { get; set; }
        public string TipoPension { get; set; }
        public string Empleado { get; set; }
        public PeticionArchivo_M_TO PeticionArchivo { get; set; }
        /// <summary>
        /// Null until assigned; callers must create the list before adding items.
        /// </summary>
        public List<PensionActoDetItem_M_TO> PensionActoDetLista { get; set; }
        public PensionActoDet_MPE_TO PensionActoDetActual { get; set; }
        public string UsuarioAsignado { get; set; }
        /// <summary>
        /// Guardar, AsignarAGalbedex, Firmar and Continuar are independent bools, all false by
        /// default.
        /// </summary>
        public bool Guardar { get; set; }
        public bool AsignarAGalbedex { get; set; }
        public bool Firmar { get; set; }
        public bool Continuar { get; set; }
        /// <summary>
        /// Separate from the four flags above and likewise false unless set.
        /// </summary>
        public bool PuedeReiniciarPeticion { get; set; }
    }
}
