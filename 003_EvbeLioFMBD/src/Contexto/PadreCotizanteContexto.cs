/*
 * Entity Framework 6 context that exposes a fixed set of entity types, drawn from several model
 * namespaces, and maps each one to an existing database table and primary key. The constructor
 * hands the Motor to HGContextoBase and turns off database initialization. Callers then query or
 * save through the DbSet properties. OnModelCreating runs when the model is first built and
 * supplies every table name and key explicitly. The using aliases pin each aliased entity name to
 * one specific namespace, so the DbSet and mapping lines below refer to exactly those types.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using EstadoPago_MFM = FendaNo.Modelo.FM.EstadoPago_MFM;
using Liquidacion_MCL = EvbeLio.CL.Modelo.Liquidacion_MCL;
using MedioPago_MFM = FendaNo.Modelo.FM.MedioPago_MFM;
using MensualidadPago_MFM = FendaNo.Modelo.FM.MensualidadPago_MFM;
using MotivoDevolucionNovedad_MFM = FendaNo.Modelo.FM.MotivoDevolucionNovedad_MFM;
using MotivoRechazoNovedad_MFM = FendaNo.Modelo.FM.MotivoRechazoNovedad_MFM;
using MotivoRetiroPC_MFM = FendaNo.Modelo.FM.MotivoRetiroPC_MFM;
using NovPeriodica_MCL = EvbeLio.CL.Modelo.NovPeriodica_MCL;
using NovedadPadreCotizante_MFM = FendaNo.Modelo.FM.NovedadPadreCotizante_MFM;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ZonaCiudad_MH = FendaNo.Modelo.FM.ZonaCiudad_MH;
using ProcesoAccion_MFM = FendaNo.Modelo.Particular.FM.ProcesoAccion_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;
using TipoDocumento_MPP = FendaNo.Modelo.PE.TipoDocumento_MPP;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;

namespace EvbeLio.FM.BD.Contexto
{
    /// <summary>
    /// Contexto de la entidad PadreCotizanteContexto
    /// </summary> 
   
    public class PadreCotizanteContexto : HGContextoBase
    {
        /// <summary>
        /// constructor del contexto
        /// </summary>
        /// <param name="motor">motor a usar</param>
        public PadreCotizanteContexto(Motor motor) : base(motor)
        {
            // A null initializer stops Entity Framework from creating, migrating or checking the
            // schema for this context, so every table named in OnModelCreating must already exist
            // with matching columns.
            Database.SetInitializer<PadreCotizanteContexto>(null);
        }       

        
        /// <summary>
        /// Each DbSet here also has a ToTable and HasKey call below; a new entity added as a DbSet
        /// needs the same pair, or Entity Framework falls back to its naming and key conventions.
        /// </summary>
        public DbSet<ZonaCiudad_MH> ZonaCiudad_MH { get; set; }
        public DbSet<RangoUPC_MH> RangoUPC_MH { get; set; }
        public DbSet<Ciudad_MH> Ciudad_MH { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<Liquidacion_MCL> Liquidacion_MCL { get; set; }
        public DbSet<Novedad_MFM> Novedad_MFM { get; set; }
        public DbSet<ProcesoNovedad_MFM> ProcesoNovedad_MFM { get; set; }
        public DbSet<ProcesoAccion_MFM> ProcesoAccion_MFM { get; set; }
        public DbSet<Afiliado_MFM> Afiliado_MFM { get; set; }
        public DbSet<ParentescoConfiguracion_MFM> ParentescoConfiguracion_MFM { get; set; }
        public DbSet<Ciudad_MPP> Ciudad_MPP { get; set; }
        public DbSet<NovedadPadreCotizante_MFM> NovedadPadreCotizante_MFM { get; set; }
        public DbSet<ProcesoXTipoNovedad_MFM> ProcesoXTipoNovedad_MFM { get; set; }
        public DbSet<ProcesoPaso_MFM> ProcesoPaso_MFM { get; set; }
        public DbSet<PasoXProceso_MFM> PasoXProceso_MFM { get; set; }
        public DbSet<MotivoRechazoNovedad_MFM> MotivoRechazoNovedad_MFM { get; set; }
        public DbSet<MotivoDevolucionNovedad_MFM> MotivoDevolucionNovedad_MFM { get; set; }
        public DbSet<Usuario_MFM> Usuario_MFM { get; set; }
        public DbSet<RolUsuario_MH> RolUsuario_MH { get; set; }
        public DbSet<AliasNumeroDet_MFM> AliasNumeroDet_MFM { get; set; }
        public DbSet<MotivoRetiroPC_MFM> MotivoRetiroPC_MFM { get; set; }
        public DbSet<NovPeriodica_MCL> NovPeriodica_MCL { get; set; }
        /// <summary>
        /// Table mapping is configured per type, so this property's name has no effect on the
        /// table; callers reach TipoNovedad_MFM rows through the name TipoNovead_MFM.
        /// </summary>
        public DbSet<TipoNovedad_MFM> TipoNovead_MFM { get; set; }
        public DbSet<MensualidadPago_MFM> MensualidadPago_MFM { get; set; }
        public DbSet<MedioPago_MFM> MedioPago_MFM { get; set; }
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        public DbSet<TipoDocumento_MPP> TipoDocumento_MPP { get; set; }
        public DbSet<EstadoPago_MFM> EstadoPago_MFM { get; set; }
        public DbSet<DocumentoNovMensPago_MFM> DocumentoNovMensPago_MFM { get; set; }

        /// <summary>
        /// sobreescritura de la creación del modelo
        /// </summary>
        /// <param name="modelBuilder">constructor del modelo</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // ToTable sets the exact table name instead of the one Entity Framework would derive
            // from the class name, and HasKey declares which property identifies a row.
            modelBuilder.Entity<ZonaCiudad_MH>().ToTable("ZONACIUDAD_TH");
            modelBuilder.Entity<ZonaCiudad_MH>().HasKey(m => new
            {
                m.CODZONACIUDAD
            });

            modelBuilder.Entity<RangoUPC_MH>().ToTable("RANGOUPC_TH");
            modelBuilder.Entity<RangoUPC_MH>().HasKey(m => new
            {
                m.CODRANGOUPC
            });

            modelBuilder.Entity<Ciudad_MH>().ToTable("CIUDAD_TH");
            modelBuilder.Entity<Ciudad_MH>().HasKey(m => new
            {
                m.CODCIUDAD
            });

            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP");
            modelBuilder.Entity<Vinculacion_MPP>().HasKey(m => new
            {
                m.NUMVINCULACION
            });

            modelBuilder.Entity<Liquidacion_MCL>().ToTable("LIQUIDACION_TCL");
            // A Liquidacion_MCL row is identified only by all seven values together, and the
            // anonymous type's order is the key order. For example, Find(numVinculacion,
            // codConcepto, fecha, codProcedencia, codNomina, claseConcepto, secuencia) must pass
            // the values in that sequence.
            modelBuilder.Entity<Liquidacion_MCL>().HasKey(m => new { 
                m.NUMVINCULACION,
                m.CODCONCEPTO,
                m.FECHA,
                m.CODPROCEDENCIA,
                m.CODNOMINA,
                m.CLASECONCEPTO,
                m.SECUENCIA
            });

            modelBuilder.Entity<Novedad_MFM>().ToTable("NOVEDAD_TFM");
            modelBuilder.Entity<Novedad_MFM>().HasKey(m => new
            {
                m.CODNOVEDAD
            });

            modelBuilder.Entity<ProcesoNovedad_MFM>().ToTable("PROCESONOVEDAD_TFM");
            modelBuilder.Entity<ProcesoNovedad_MFM>().HasKey(m => new
            {
                m.CODPROCESONOVEDAD
            });

            modelBuilder.Entity<ProcesoAccion_MFM>().ToTable("PROCESOACCION_TFM");
            modelBuilder.Entity<ProcesoAccion_MFM>().HasKey(m => new
            {
                m.CODPROCESOACCION
            });

            modelBuilder.Entity<Afiliado_MFM>().ToTable("AFILIADO_TFM");
            modelBuilder.Entity<Afiliado_MFM>().HasKey(m => new
            {
                m.CODAFILIADO
            });

            modelBuilder.Entity<ParentescoConfiguracion_MFM>().ToTable("PARENTESCOCONFIGURACION_TFM");
            modelBuilder.Entity<ParentescoConfiguracion_MFM>().HasKey(m => new
            {
                m.CODPARENTESCOCONFIGURACION
            });

            // Ciudad_MPP and Ciudad_MH both key on CODCIUDAD, but they are separate entity types
            // mapped to different tables, so a change through one set is not reflected in the
            // other's tracked objects.
            modelBuilder.Entity<Ciudad_MPP>().ToTable("CIUDAD_VPP");
            modelBuilder.Entity<Ciudad_MPP>().HasKey(m => new
            {
                m.CODCIUDAD
            });

            modelBuilder.Entity<NovedadPadreCotizante_MFM>().ToTable("NOVEDADPADRECOTIZANTE_TFM");
            // This entity shares the CODNOVEDAD key name with Novedad_MFM. No relationship between
            // them is configured in this method, so any link between the two is left to the
            // queries that use them.
            modelBuilder.Entity<NovedadPadreCotizante_MFM>().HasKey(m => new
            {
                m.CODNOVEDAD
            });

            modelBuilder.Entity<ProcesoXTipoNovedad_MFM>().ToTable("PROCESOXTIPONOVEDAD_TFM");
            // One row per pair of novelty type and process, so the same process can appear under
            // several novelty types. Key order is CODTIPONOVEDAD, then CODPROCESO.
            modelBuilder.Entity<ProcesoXTipoNovedad_MFM>().HasKey(m => new
            {
                m.CODTIPONOVEDAD,
                m.CODPROCESO

            });

            modelBuilder.Entity<ProcesoPaso_MFM>().ToTable("PROCESOPASO_TFM");
            modelBuilder.Entity<ProcesoPaso_MFM>().HasKey(m => new
            {
                m.CODPROCESOPASO
            });

            modelBuilder.Entity<PasoXProceso_MFM>().ToTable("PASOXPROCESO_TFM");
            // One row per process and step pair; Find takes CODPROCESO first, then CODPROCESOPASO.
            modelBuilder.Entity<PasoXProceso_MFM>().HasKey(m => new
            {
                m.CODPROCESO,
                m.CODPROCESOPASO
            });

            modelBuilder.Entity<MotivoRechazoNovedad_MFM>().ToTable("MOTIVORECHAZONOVEDAD_TFM");
            modelBuilder.Entity<MotivoRechazoNovedad_MFM>().HasKey(m => new
            {
                m.CODMOTIVO
            });

            modelBuilder.Entity<MotivoDevolucionNovedad_MFM>().ToTable("MOTIVODEVOLUCIONNOVEDAD_TFM");
            modelBuilder.Entity<MotivoDevolucionNovedad_MFM>().HasKey(m => new
            {
                m.CODMOTIVO
            });

            modelBuilder.Entity<Usuario_MFM>().ToTable("USUARIO_TFM");
            // The key is the USUARIO column itself, so two rows cannot share a user value.
            modelBuilder.Entity<Usuario_MFM>().HasKey(m => new
            {
                m.USUARIO
            });

            // RolUsuario_MH is mapped to a _TFM table. With the composite key, a user can hold
            // several roles, one row per ROL and USUARIO pair.
            modelBuilder.Entity<RolUsuario_MH>().ToTable("ROLUSUARIO_TFM");
            modelBuilder.Entity<RolUsuario_MH>().HasKey(m => new
            {
                m.ROL,
                m.USUARIO
            });

            modelBuilder.Entity<AliasNumeroDet_MFM>().ToTable("ALIASNUMERODET_TFM");
            // Detail rows are unique per CODALIASNUMERO and CODENTRADA combination, so one alias
            // number can have many entries.
            modelBuilder.Entity<AliasNumeroDet_MFM>().HasKey(m => new
            {
                m.CODALIASNUMERO,
                m.CODENTRADA
            });

            modelBuilder.Entity<MotivoRetiroPC_MFM>().ToTable("MOTIVORETIROPC_TFM");
            modelBuilder.Entity<MotivoRetiroPC_MFM>().HasKey(m => new
            {
                m.CODMOTIVORETIROPC
            });

            modelBuilder.Entity<NovPeriodica_MCL>().ToTable("NOVPERIODICA_TCL");
            // A single vinculation can have many periodic-novelty rows, told apart by
            // SECUENCIANOVPERIODICA. For example, vinculation 10 with sequences 1 and 2 gives two
            // distinct rows.
            modelBuilder.Entity<NovPeriodica_MCL>().HasKey(m => new
            {
                m.NUMVINCULACION,
                m.SECUENCIANOVPERIODICA
            });

            modelBuilder.Entity<TipoNovedad_MFM>().ToTable("TIPONOVEDAD_TFM");
            modelBuilder.Entity<TipoNovedad_MFM>().HasKey(m => new
            {
                m.CODTIPONOVEDAD
            });

            modelBuilder.Entity<MensualidadPago_MFM>().ToTable("MENSUALIDADPAGO_TFM");
            // Payment installments belong to a novelty and are numbered by CONSECUTIVO, so the
            // pair (CODNOVEDAD, CONSECUTIVO) must be unique when rows are added.
            modelBuilder.Entity<MensualidadPago_MFM>().HasKey(m => new
            {
                m.CODNOVEDAD,
                m.CONSECUTIVO
            });

            modelBuilder.Entity<MedioPago_MFM>().ToTable("MEDIOPAGO_TFM");
            modelBuilder.Entity<MedioPago_MFM>().HasKey(m => new
            {
                m.CODMEDIOPAGO
            });

            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH");
            modelBuilder.Entity<Entidad_MH>().HasKey(m => new
            {
                m.CODENTIDAD
            });

            modelBuilder.Entity<TipoDocumento_MPP>().ToTable("TIPODOCUMENTO_TPP");
            modelBuilder.Entity<TipoDocumento_MPP>().HasKey(m => new
            {
                m.CODTIPODOCUMENTO
            });

            modelBuilder.Entity<EstadoPago_MFM>().ToTable("ESTADOPAGO_TFM");
            modelBuilder.Entity<EstadoPago_MFM>().HasKey(m => new
            {
                m.CODESTADOPAGO
            });

            modelBuilder.Entity<DocumentoNovMensPago_MFM>().ToTable("DOCUMENTONOVMENSPAGO_TFM");
            // A document is unique per novelty, document type and payment period. The same novelty
            // and type in two different PERIODOPAGO values are two rows; a repeated triple
            // conflicts on save.
            modelBuilder.Entity<DocumentoNovMensPago_MFM>().HasKey(m => new
            {
                m.CODNOVEDAD,
                m.CODTIPODOCUMENTO,
                m.PERIODOPAGO
            });

            // The base configuration runs after this context's own mappings. Leaving this call out
            // would skip whatever HGContextoBase adds to the model.
            base.OnModelCreating(modelBuilder);
        }

    }
}
