/*
 * Groups the two vacation kinds. Neither is marked required, so either may be null, and the
 * [Required] fields inside each apply to that part only.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class VacacionesInputDto
    {
        public VacacionesComunesInputDto VacacionesComunes { get; set; }
        public VacacionesCompensadasInputDto VacacionesCompensadas { get; set; }
    }
}
