/*
 * Traslado wraps a Vista, created in its constructor so _Vista starts non-null.
 */
using EvbeLio.PE.Modelo;

namespace EvbeLio.EL.Areas.Tramite.Models
{
    public class Traslado
    {
        public Vista _Vista { get; set; }

        public Traslado()
        {
            _Vista = new Vista();
        }
    }

    public class Vista
    {
        public string CantidadHijos { get; set; }
    }
}
