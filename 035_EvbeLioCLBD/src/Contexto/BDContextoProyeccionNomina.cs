namespace EvbeLio.CL.BD.Contexto
{
    /// <summary>
    /// Encapsula todos los objetos de datos administrados por <see cref="BDContextoProyeccionNomina"/>.<para />
    /// Esta clase no debe ser usada directamente desde otras clases.<br />
    /// Solo debe usarse a través de la clase <see cref="BDMaestroEntidad{TEntidad}"/>.<para />
    /// Para ver ejemplos de como usar los patrones de diseño <see cref="BDMaestroEntidad{TEntidad}"/> y 
    /// <see cref="EVROLIN.HG.BD.Contexto.HGContextoBase"/> consulta el documento <i>BD - Implementación Maestro-Detalle</i> <para />
    /// </summary>
    public class BDContextoProyeccionNomina : EVROLIN.HG.BD.Contexto.HGContextoBase
    {
        #region constructores

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="BDContextoProyeccionNomina"/>.<para />
        /// Esta clase no debe ser usada directamente desde otras clases.<br />
        /// Solo debe usarse a través de la clase <see cref="BDMaestroEntidad{TEntidad}"/>.<para />
        /// Para ver ejemplos de como usar los patrones de diseño <see cref="BDMaestroEntidad{TEntidad}"/> y 
        /// <see cref="EVROLIN.HG.BD.Contexto.HGContextoBase"/> consulta el documento <i>BD - Implementación Maestro-Detalle</i> <para />
        /// </summary>
        public BDContextoProyeccionNomina(EVROLIN.HG.BD.Motor motor)
            : base(motor)
        {
            // Passing null turns off Entity Framework's database initializer for this context
            // type, so it never creates, migrates or checks the schema. Every mapped table must
            // already exist with the columns the model expects. The setting is static for the
            // type, so it applies to every instance, not only this one.
            System.Data.Entity.Database.SetInitializer<BDContextoProyeccionNomina>(null);
        }

        #endregion
        #region propiedades - Modelo Común

        #region EvbeLio.CL.Modelo
        /// <summary>	
        /// Proyeccion para el calculo de la Nomina.<para />	
        /// Conocida en la base de datos como la tabla <b>PROYECCIONPROCESO_TCL</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.ProyeccionProceso_MCL> ProyeccionProceso_MCL { get; set; }
        /// <summary>	
        /// Detalle de conceptos por cargo para proyección.<para />	
        /// Conocida en la base de datos como la tabla <b>PROYECCIONLIQUIDACION_TCL</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.ProyeccionLiquidacion_MCL> ProyeccionLiquidacion_MCL { get; set; }
        /// <summary>	
        /// Valores de los cargos en la proyección de nómina.<para />	
        /// Conocida en la base de datos como la tabla <b>CARGOVALOR_TPP</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.CargoValor_MPP> CargoValor_MPP { get; set; }
        /// <summary>	
        /// Variable de esquema<para />	
        /// Conocida en la base de datos como la tabla <b>VARIABLEESQUEMA_TCL</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.VariableEsquema_MCL> VariableEsquema_MCL { get; set; }
        /// <summary>	
        /// Cargos para proyección de nómina.<para />	
        /// Conocida en la base de datos como la tabla <b>CARGO_TPP</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.CargoProyeccion_MPP> CargoProyeccion_MPP { get; set; }
        /// <summary>	
        /// Formula de procedimiento para pension<para />	
        /// Conocida en la base de datos como la tabla <b>FORMULA_VRCL</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.Formula_MRVCL> Formula_MRVCL { get; set; }
        /// <summary>	
        /// Vinculación detalle.<para />	
        /// Conocida en la base de datos como la tabla <b>VINCULACIONDET_TPP</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<FendaNo.Modelo.Pensionado.VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        /// <summary>	
        /// Grado.<para />	
        /// Conocida en la base de datos como la tabla <b>GRADO_TPP</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.Grado_MPP> Grado_MPP { get; set; }
        /// <summary>	
        /// Cargo dentro de la empresa para manejo de presupuesto e inventario de cargos.<para />	
        /// Conocida en la base de datos como la tabla <b>CARGOEMPRESA_TPP</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.CargoEmpresaProyeccion_MPP> CargoEmpresaProyeccion_MPP { get; set; }
        /// <summary>	
        /// Esquemas de vinculación por empresa.<para />	
        /// Conocida en la base de datos como la tabla <b>ESQUEMA_TCL</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.Esquema_MCL> EsquemaP_MCL { get; set; }
        /// <summary>	
        /// Proyección de mensaje<para />	
        /// Conocida en la base de datos como la tabla <b>PROYECCIONMENSAJE_TCL</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.ProyeccionMensaje_MCL> ProyeccionMensaje_MCL { get; set; }
        /// <summary>	
        /// Sucursal.<para />	
        /// Conocida en la base de datos como la tabla <b>SUCURSAL_TPP</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.Sucursal_MPP> Sucursal_MPP { get; set; }
        /// <summary>	
        /// Vinculación del empleado con la empresa<para />	
        /// Conocida en la base de datos como la tabla <b>VINCULACION_TPP</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.PP.Modelo.Vinculacion_MPP> vinculacion_MPP { get; set; }
        /// <summary>	
        /// Proyeccion tipo<para />	
        /// Conocida en la base de datos como la tabla <b>PROYECCIONTIPO_TCL</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.ProyeccionTipo_MCL> ProyeccionTipo_MCL { get; set; }
        /// <summary>	
        /// Concepto.<para />	
        /// Conocida en la base de datos como la tabla <b>CONCEPTO_TCL</b>	
        /// </summary>	
        public System.Data.Entity.DbSet<EvbeLio.CL.Modelo.Concepto_MCL> Concepto_MCL { get; set; }
        #endregion
        #endregion
        #region metodos

        #region OnModelCreating

        /// <summary>
        /// Este método es llamado cuando el modelo para un contexto dado ha sido inicializado, 
        /// pero antes de que el modelo haya sido bloqueado y usado para inicializar el contexto.<para />
        /// Esta clase no debe ser usada directamente desde otras clases.<br />
        /// Solo debe usarse a través de la clase <see cref="BDMaestroEntidad{TEntidad}"/>.<para />
        /// Para ver ejemplos de como usar los patrones de diseño <see cref="BDMaestroEntidad{TEntidad}"/> y 
        /// <see cref="EVROLIN.HG.BD.Contexto.HGContextoBase"/> consulta el documento <i>BD - Implementación Maestro-Detalle</i> <para />
        /// </summary>
        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            // Entity Framework builds this model once per context type and caches it. Changes here
            // only take effect after the application domain restarts. Table names are given
            // explicitly because each entity class name ends in _M... while its table ends in
            // _T..., so the default naming convention would not find them.
            modelBuilder.Entity<EvbeLio.CL.Modelo.ProyeccionProceso_MCL>().ToTable("PROYECCIONPROCESO_TCL").HasKey(m => new { m.CODPROYECCIONPROCESO });
            base.OnModelCreating(modelBuilder);
            // BASICO alone is the key here. Any two rows with the same BASICO value are tracked as
            // one entity by the context.
            modelBuilder.Entity<EvbeLio.CL.Modelo.CargoValor_MPP>().ToTable("CARGOVALOR_TPP").HasKey(m => new { m.BASICO });
            base.OnModelCreating(modelBuilder);
            // The entity is CargoProyeccion_MPP, but it maps to CARGO_TPP. Its DbSet property
            // above uses the entity name, not the table name.
            modelBuilder.Entity<EvbeLio.CL.Modelo.CargoProyeccion_MPP>().ToTable("CARGO_TPP").HasKey(m => new { m.CODCARGO });
            base.OnModelCreating(modelBuilder);
            // The key is composite. One CODVARIABLE can have many rows, told apart by SECUENCIA.
            // Find() needs both values in this order: CODVARIABLE, then SECUENCIA.
            modelBuilder.Entity<EvbeLio.CL.Modelo.VariableEsquema_MCL>().ToTable("VARIABLEESQUEMA_TCL").HasKey(m => new { m.CODVARIABLE, m.SECUENCIA });
            base.OnModelCreating(modelBuilder);
            // With CODCONCEPTO as the only key, the context holds at most one formula per concept.
            // Loading a second row with the same concept would clash with the one already tracked.
            modelBuilder.Entity<EvbeLio.CL.Modelo.Formula_MRVCL>().ToTable("FORMULA_VRCL").HasKey(m => new { m.CODCONCEPTO });
            base.OnModelCreating(modelBuilder);
            // *** MODELO PRINCIPAL ***
            modelBuilder.Entity<FendaNo.Modelo.Pensionado.VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP").HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
            // *** MODELO PRINCIPAL ***
            modelBuilder.Entity<EvbeLio.CL.Modelo.Grado_MPP>().ToTable("GRADO_TPP").HasKey(m => new { m.CODGRADO });
            // *** MODELO PRINCIPAL ***
            modelBuilder.Entity<EvbeLio.CL.Modelo.CargoEmpresaProyeccion_MPP>().ToTable("CARGOEMPRESA_TPP").HasKey(m => new { m.CODCARGOEMPRESA });
            // *** MODELO PRINCIPAL ***
            modelBuilder.Entity<EvbeLio.CL.Modelo.Esquema_MCL>().ToTable("ESQUEMA_TCL").HasKey(m => new { m.CODESQUEMA });
            // *** MODELO PRINCIPAL ***
            modelBuilder.Entity<EvbeLio.CL.Modelo.ProyeccionMensaje_MCL>().ToTable("PROYECCIONMENSAJE_TCL").HasKey(m => new { m.CODCARGO });
            // *** MODELO PRINCIPAL ***
            modelBuilder.Entity<EvbeLio.CL.Modelo.Sucursal_MPP>().ToTable("SUCURSAL_TPP").HasKey(m => new { m.CODSUCURSAL });
            // A single-property key can be given as a plain expression. It produces the same
            // mapping as the anonymous-type form used on the other lines.
            modelBuilder.Entity<EvbeLio.CL.Modelo.Concepto_MCL>().ToTable("CONCEPTO_TCL").HasKey(m => m.CODCONCEPTO);
            // This entity comes from the PP.Modelo namespace, unlike the CL.Modelo entities around
            // it. Its DbSet is named vinculacion_MPP in lower case. NUMVINCULACION is also the
            // first part of the VINCULACIONDET_TPP key, so detail rows share their parent's
            // number.
            modelBuilder.Entity<EvbeLio.PP.Modelo.Vinculacion_MPP>().ToTable("VINCULACION_TPP").HasKey(m => new { m.NUMVINCULACION });
            // *** MODELO PRINCIPAL ***
            modelBuilder.Entity<EvbeLio.CL.Modelo.ProyeccionTipo_MCL>().ToTable("PROYECCIONTIPO_TCL").HasKey(m => new { m.CODPROYECCIONTIPO });
            // *** MODELO PRINCIPAL ***
            modelBuilder.Entity<EvbeLio.CL.Modelo.ProyeccionLiquidacion_MCL>().ToTable("PROYECCIONLIQUIDACION_TCL").HasKey(m => new { m.CODPROYECCIONPROCESO, m.CODCARGO, m.CODCARGOEMPRESA, m.GRADO, m.CODCONCEPTO, m.PROCESOTIPO });
        }
        #endregion

        #endregion
    }
}
