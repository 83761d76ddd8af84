using System.Linq.Expressions;

using System.Data.Entity;
using System.Data.Entity.Infrastructure;

using LinqKit;

using EVROLIN.HG.BD.Contexto;

using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System.Data.Entity.Core.Objects;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD.Contexto
{
    public partial class PEPrestacionContexto : HGContextoBase
    {
        /// <summary>
        /// A property name declared here must not reappear in any other part of this partial class,
        /// or the class fails to compile. The remaining bond sets are in PEPrestacionContexto.Bonos.cs.
        /// </summary>
        public DbSet<PrestacionTiempoBono_MPE> PrestacionTiempoBono_MPE { get; set; }

        public DbSet<EstadoTiempoBono_MPE> EstadoTiempoBono_MPE { get; set; }

        public DbSet<PrestacionTiempoBono_VPE> PrestacionTiempoBono_VPE { get; set; }

        public DbSet<PrestacionBono_VPE> PrestacionBono_VPE { get; set; }

        public DbSet<BonoRespuesta_MPE> BonoRespuesta_MPE { get; set; }

        public DbSet<ResultBonosTraslados_MPE> ResultBonosTraslados_MPE { get; set; }
        
        public DbSet<BonoActo_MPE> BonoActo_MPE { get; set; }

        public DbSet<BonoActoDet_MPE> BonoActoDet_MPE { get; set; }

        public DbSet<BonoActoFlujo_MPE> BonoActoFlujo_MPE { get; set; }

        public DbSet<BonoResultado_MPE> BonoResultado_MPE { get; set; }
        
        public DbSet<ActoNotifiBono_MPE> ActoNotifiBono_MPE { get; set; }

        public DbSet<BonoRecurso_MPE> BonoRecurso_MPE { get; set; }
    }
}
