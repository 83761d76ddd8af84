/*
 * Adds one DbSet to the shared PEPrestacionContexto, so callers can query and track
 * TrasladoAsignacionDet_MPE entities alongside the other parts.
 */
using System.Linq.Expressions;

using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;

using LinqKit;

using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.Comun;

using EvbeLio.PE.Modelo;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD.Contexto
{
    public partial class PEPrestacionContexto : HGContextoBase
    {
        public DbSet<TrasladoAsignacionDet_MPE> TrasladoAsignacionDet_MPE { get; set; }
    }
}
