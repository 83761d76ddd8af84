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
        /// <summary>
        /// Notification sets for aid and pension acts. The bond counterpart, ActoNotifiBono_MPE, is
        /// declared in PEPrestacionContexto.BonoActos.cs.
        /// </summary>
        public DbSet<ActoNotifEstado_MPE> ActoNotifEstado_MPE { get; set; }

        public DbSet<ActoNotifAuxilio_MPE> ActoNotifAuxilio_MPE { get; set; }

        public DbSet<ActoNotifPension_MPE> ActoNotifPension_MPE { get; set; }
    }
}
