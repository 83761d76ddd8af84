/*
 * Declares twelve bond DbSet properties of the shared context, each exposing one entity type for
 * querying and change tracking. The four aliases above the namespace bind PrestacionBono_MPE,
 * TDocumentoXBono_MPE, TipoPrestacionBono_MPE and BonoAsignacionDet_MPE to EvbeLio.PE.Modelo.
 * FendaNo.Modelo.PE is imported as well, so a like-named type there cannot be picked up by those
 * four sets.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

using LinqKit;

using EVROLIN.HG.BD.Contexto;

using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System.Linq.Expressions;
using FendaNo.Modelo.PE;
using BonoAsignacionDet_MPE = EvbeLio.PE.Modelo.BonoAsignacionDet_MPE;
using PrestacionBono_MPE = EvbeLio.PE.Modelo.PrestacionBono_MPE;
using TDocumentoXBono_MPE = EvbeLio.PE.Modelo.TDocumentoXBono_MPE;
using TipoPrestacionBono_MPE = EvbeLio.PE.Modelo.TipoPrestacionBono_MPE;

namespace EvbeLio.PE.BD.Contexto
{
    public partial class PEPrestacionContexto : HGContextoBase
    {
        public DbSet<PrestacionBono_MPE> PrestacionBono_MPE { get; set; }

        public DbSet<EstadoPrestacionBono_MPE> EstadoPrestacionBono_MPE { get; set; }

        public DbSet<ProcesoPasoBono_MPE> ProcesoPasoBono_MPE { get; set; }

        public DbSet<ProcesoPrestacionBono_MPE> ProcesoPrestacionBono_MPE { get; set; }

        /// <summary>
        /// The property names end in _TPE but the element types end in _MPE, so callers must use
        /// the property name here; for this first one the alias above pins the type to
        /// EvbeLio.PE.Modelo.
        /// </summary>
        public DbSet<TipoPrestacionBono_MPE> TipoPrestacionBono_TPE { get; set; }

        public DbSet<TipoTramiteBono_MPE> TipoTramiteBono_TPE { get; set; }

        public DbSet<TDocumentoXBono_MPE> TDocumentoXBono_MPE { get; set; }

        public DbSet<CriterioDocBono_MPE> CriterioDocBono_MPE { get; set; }

        public DbSet<BonoDocumento_MPE> BonoDocumento_MPE { get; set; }

        public DbSet<BonoDocCriterio_MPE> BonoDocCriterio_MPE { get; set; }

        public DbSet<BonoAsignacionDet_MPE> BonoAsignacionDet_MPE { get; set; }

        public DbSet<CalculoPrestacionBono_MPE> CalculoPrestacionBono_MPE { get; set; }

    }
}
