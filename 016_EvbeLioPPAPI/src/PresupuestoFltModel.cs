/*
 * Reuses the four budget fields of PresupuestoDotacionModel and adds none.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class PresupuestoFltModel :PresupuestoDotacionModel
    {
    }
}
