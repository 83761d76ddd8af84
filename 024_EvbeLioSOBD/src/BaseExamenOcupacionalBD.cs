/*
 * Reads and writes occupational health exam records in CONDICIONESSALUD_TSS, along with the
 * history, diagnosis and recommendation rows linked to them, and loads query results into one
 * typed DataSet that the DataSource properties return. The constructor creates one connection and
 * fixed insert, update, delete and select commands. Their placeholders come from Motor.CrearParam,
 * and the write methods later fill those placeholders by name with Motor.ValorParam before running
 * them. The child-table methods work differently: on each call they clear and rewrite the text of
 * two shared commands. The insert, update, select, delete and load methods first call
 * Motor.Seguridad.Permiso with a table name and an operation letter. The data-changing methods and
 * Seleccionar then record an audit entry through Motor.Auditoria.Pista once the statement has run.
 */
using System.Data;
using System.Linq;



namespace EvbeLio.SO.BD
{
  /// <summary>
  /// Data-access class built on EVROLIN.HG.BD.BaseBD. The inherited Motor creates connections,
  /// commands and parameter placeholders, runs statements, checks permissions and writes audit
  /// trails, so this class only holds SQL text and passes values into it. Its commands and DataSet
  /// stay alive for the whole life of the instance and are released in Dispose. Several methods
  /// rewrite and reuse the same command objects, so calls on one instance must run one after
  /// another and never overlap.
  /// </summary>
  public class BaseExamenOcupacionalBD : EVROLIN.HG.BD.BaseBD
	{
		/// <summary>
		/// Typed DataSet that every load in this class fills. Seleccionar fills its
		/// CONDICIONESSALUD_TSS table, and the three Cargar methods each fill their own named
		/// table. The DataSource properties then return those tables.
		/// </summary>
		private BaseExamenOcupacionalDs dsPrincipal;
		/// <summary>
		/// Insert command for the main exam table. Its text and parameters are built once in the
		/// constructor, and each call to Insertar changes only the parameter values.
		/// </summary>
		private System.Data.IDbCommand dcIns;
		/// <summary>
		/// Shared command for the child tables. The three child insert methods and the three
		/// Eliminar methods each clear its parameters and replace its text before running it, so
		/// its state always belongs to whichever of them ran last.
		/// </summary>
		private System.Data.IDbCommand dcInsDatos;
		/// <summary>
		/// Update command for the main table, built once in the constructor. Actualizar sets its
		/// values by parameter name and runs it.
		/// </summary>
		private System.Data.IDbCommand dcUpd;
		/// <summary>
		/// Delete command for a single main row, keyed by CODREGISTRO. Borrar sets the key and runs
		/// it.
		/// </summary>
		private System.Data.IDbCommand dcDel;
		/// <summary>
		/// Select command for a single main row. daDatos wraps this command, so Seleccionar only
		/// has to set the key before loading.
		/// </summary>
		private System.Data.IDbCommand dcSel;
    /// <summary>
    /// Shared select command for the child tables. CargarAntecedente, CargarDiagnostico and
    /// CargarRecomendacion each rewrite its text, and daDatosFecha runs whatever text it holds at
    /// the moment of the load.
    /// </summary>
    private System.Data.IDbCommand dcSelFechas;
    private System.Data.IDbCommand dcSelCC;
    private System.Data.IDbCommand dcSelGeneral;
    private System.Data.IDbCommand dcSelFiltro;

		/// <summary>
		/// Single connection shared by every command created in the constructor and by the command
		/// CargarFiltro returns. This class never opens or closes it directly; it is disposed in
		/// Dispose.
		/// </summary>
		private System.Data.IDbConnection cnBD;
		/// <summary>
		/// Adapter over dcSel. Seleccionar loads through it into dsPrincipal.
		/// </summary>
		private System.Data.IDbDataAdapter daDatos;
    /// <summary>
    /// Adapter over dcSelFechas. It holds the command object itself, not a copy of its text, so
    /// each Cargar method can change that text just before the load and the adapter runs the new
    /// query.
    /// </summary>
    private System.Data.IDbDataAdapter daDatosFecha;
    private System.Data.IDbDataAdapter daDatosCC;
    private System.Data.IDbDataAdapter daFiltro;
    private System.Data.IDbDataAdapter daSelGeneral;

    /// <summary>
    /// Public DataSet read by DataSourceFiltro. Nothing in this class assigns it, so outside code
    /// must set it before that property is read.
    /// </summary>
    public System.Data.DataSet dsFiltro;
    
    /// <summary>
    /// Gets Motor from the base constructor, binds every command to cnBD and each adapter to its
    /// select command, and only then sets SQL text. The main commands get fixed text here. Each
    /// placeholder comes from Motor.CrearParam, which also registers a parameter under that name on
    /// the command; later Motor.ValorParam calls in Insertar, Actualizar, Seleccionar and Borrar
    /// find those parameters by the same names.
    /// </summary>
    public BaseExamenOcupacionalBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
		{
			dsPrincipal = new BaseExamenOcupacionalDs();
			// The connection is created before the commands because each CrearCommand call takes
			// it as the connection the new command uses.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcInsDatos = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
      dcSelFechas = Motor.CrearCommand(cnBD);
      dcSelCC = Motor.CrearCommand(cnBD);
      dcSelGeneral = Motor.CrearCommand(cnBD);

			// Each adapter is built around a command object and not around its text. That is why
			// later methods can change a command's text and reuse the same adapter.
			daDatos = Motor.CrearDataAdapter(dcSel);
      daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
      daDatosCC = Motor.CrearDataAdapter(dcSelCC);
      daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
     
      
			// The column list and the placeholder list are written in the same order. Adding a
			// column means changing both lists here, adding a ValorParam call in Insertar and
			// adding a matching parameter to that method. The CodRegistro key is supplied by the
			// caller and not generated by this statement.
			dcIns.CommandText = "Insert into CONDICIONESSALUD_TSS(CodRegistro, Seccional, TipoExamen, FechaRealizacionExamen, Ciudad, Edificio, CodEmpleado, OficiosAnteriores, ExposicionPrevia, ExposicionActual, UsoEPP, CualEPP, ActividadesExtralaborales, CualActividad, AccidenteTrabajo, DiagnosticoAccidente, EnfermedadProfesional, DiagEnfermedadProfesional, Patologia, Quirurgicos, Traumaticos, Hospitalarios, Alergicos, Farmacologicos, FechaUltimaMenstruacion, GPAVC, UltimaCitologia, UltimoExamenMama, Tabaquismo, FrecuenciaTabaquismo, TomaLicor, FrecuenciaTomaLicor, SustanciasPsicoactivas, ActividadFisica, CualActividadFisica, FrecuenciaActividadFisica, LesionesDeportivas, CualLesionesDeportivas, SistemaAfectado, Peso, Estatura, PresionArterial, FrecuenciaCardiaca, EstadoGeneral, EstadoMental, ExamenCabeza, ExamenCuello, ExamenTorax, ExamenAbdomen, ExamenGenitoUrinario, ExamenOsteomuscular, ExamenColumnaVertebral, ExamenMarcha, ExamenVascularPeriferico, ExamenPielFarenas, TrabajoAlturas, ExamenObservacion, Optometria, AudiometriaDerecho500, AudiometriaDerecho1000, AudiometriaDerecho2000, AudiometriaDerecho3000, AudiometriaDerecho4000, AudiometriaDerecho6000, AudiometriaDerecho8000, AudiometriaIzquierdo500, AudiometriaIzquierdo1000, AudiometriaIzquierdo2000, AudiometriaIzquierdo3000, AudiometriaIzquierdo4000, AudiometriaIzquierdo6000, AudiometriaIzquierdo8000, AudiometriaInterpretacion, Espirometria, EKG, PruebasAltura, ObservacionesAyudas, Hemoclasificacion, CuadroHematico, ColesterolTotal, ColesterolLDL, ColesterolHDL, Trigliceridos, Bun, Creatinina, AST, ALT, KOH, Frotis, Tetanico, HepatitisB, HepatitisA, ConceptoMedico, Estrato, Soporte, Dominancia, Antiguedad, IMC) values(" + Motor.CrearParam(dcIns, "CodRegistro") + "," + Motor.CrearParam(dcIns, "Seccional") + "," + Motor.CrearParam(dcIns, "TipoExamen") + "," + Motor.CrearParam(dcIns, "FechaRealizacionExamen") + "," + Motor.CrearParam(dcIns, "Ciudad") + "," + Motor.CrearParam(dcIns, "Edificio") + "," + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "OficiosAnteriores") + "," + Motor.CrearParam(dcIns, "ExposicionPrevia") + "," + Motor.CrearParam(dcIns, "ExposicionActual") + "," + Motor.CrearParam(dcIns, "UsoEPP") + "," + Motor.CrearParam(dcIns, "CualEPP") + "," + Motor.CrearParam(dcIns, "ActividadesExtralaborales") + "," + Motor.CrearParam(dcIns, "CualActividad") + "," + Motor.CrearParam(dcIns, "AccidenteTrabajo") + "," + Motor.CrearParam(dcIns, "DiagnosticoAccidente") + "," + Motor.CrearParam(dcIns, "EnfermedadProfesional") + "," + Motor.CrearParam(dcIns, "DiagEnfermedadProfesional") + "," + Motor.CrearParam(dcIns, "Patologia") + "," + Motor.CrearParam(dcIns, "Quirurgicos") + "," + Motor.CrearParam(dcIns, "Traumaticos") + "," + Motor.CrearParam(dcIns, "Hospitalarios") + "," + Motor.CrearParam(dcIns, "Alergicos") + "," + Motor.CrearParam(dcIns, "Farmacologicos") + "," + Motor.CrearParam(dcIns, "FechaUltimaMenstruacion") + "," + Motor.CrearParam(dcIns, "GPAVC") + "," + Motor.CrearParam(dcIns, "UltimaCitologia") + "," + Motor.CrearParam(dcIns, "UltimoExamenMama") + "," + Motor.CrearParam(dcIns, "Tabaquismo") + "," + Motor.CrearParam(dcIns, "FrecuenciaTabaquismo") + "," + Motor.CrearParam(dcIns, "TomaLicor") + "," + Motor.CrearParam(dcIns, "FrecuenciaTomaLicor") + "," + Motor.CrearParam(dcIns, "SustanciasPsicoactivas") + "," + Motor.CrearParam(dcIns, "ActividadFisica") + "," + Motor.CrearParam(dcIns, "CualActividadFisica") + "," + Motor.CrearParam(dcIns, "FrecuenciaActividadFisica") + "," + Motor.CrearParam(dcIns, "LesionesDeportivas") + "," + Motor.CrearParam(dcIns, "CualLesionesDeportivas") + "," + Motor.CrearParam(dcIns, "SistemaAfectado") + "," + Motor.CrearParam(dcIns, "Peso") + "," + Motor.CrearParam(dcIns, "Estatura") + "," + Motor.CrearParam(dcIns, "PresionArterial") + "," + Motor.CrearParam(dcIns, "FrecuenciaCardiaca") + "," + Motor.CrearParam(dcIns, "EstadoGeneral") + "," + Motor.CrearParam(dcIns, "EstadoMental") + "," + Motor.CrearParam(dcIns, "ExamenCabeza") + "," + Motor.CrearParam(dcIns, "ExamenCuello") + "," + Motor.CrearParam(dcIns, "ExamenTorax") + "," + Motor.CrearParam(dcIns, "ExamenAbdomen") + "," + Motor.CrearParam(dcIns, "ExamenGenitoUrinario") + "," + Motor.CrearParam(dcIns, "ExamenOsteomuscular") + "," + Motor.CrearParam(dcIns, "ExamenColumnaVertebral") + "," + Motor.CrearParam(dcIns, "ExamenMarcha") + "," + Motor.CrearParam(dcIns, "ExamenVascularPeriferico") + "," + Motor.CrearParam(dcIns, "ExamenPielFarenas") + "," + Motor.CrearParam(dcIns, "TrabajoAlturas") + "," + Motor.CrearParam(dcIns, "ExamenObservacion") + "," + Motor.CrearParam(dcIns, "Optometria") + "," + Motor.CrearParam(dcIns, "AudiometriaDerecho500") + "," + Motor.CrearParam(dcIns, "AudiometriaDerecho1000") + "," + Motor.CrearParam(dcIns, "AudiometriaDerecho2000") + "," + Motor.CrearParam(dcIns, "AudiometriaDerecho3000") + "," + Motor.CrearParam(dcIns, "AudiometriaDerecho4000") + "," + Motor.CrearParam(dcIns, "AudiometriaDerecho6000") + "," + Motor.CrearParam(dcIns, "AudiometriaDerecho8000") + "," + Motor.CrearParam(dcIns, "AudiometriaIzquierdo500") + "," + Motor.CrearParam(dcIns, "AudiometriaIzquierdo1000") + "," + Motor.CrearParam(dcIns, "AudiometriaIzquierdo2000") + "," + Motor.CrearParam(dcIns, "AudiometriaIzquierdo3000") + "," + Motor.CrearParam(dcIns, "AudiometriaIzquierdo4000") + "," + Motor.CrearParam(dcIns, "AudiometriaIzquierdo6000") + "," + Motor.CrearParam(dcIns, "AudiometriaIzquierdo8000") + "," + Motor.CrearParam(dcIns, "AudiometriaInterpretacion") + "," + Motor.CrearParam(dcIns, "Espirometria") + "," + Motor.CrearParam(dcIns, "EKG") + "," + Motor.CrearParam(dcIns, "PruebasAltura") + "," + Motor.CrearParam(dcIns, "ObservacionesAyudas") + "," + Motor.CrearParam(dcIns, "Hemoclasificacion") + "," + Motor.CrearParam(dcIns, "CuadroHematico") + "," + Motor.CrearParam(dcIns, "ColesterolTotal") + "," + Motor.CrearParam(dcIns, "ColesterolLDL") + "," + Motor.CrearParam(dcIns, "ColesterolHDL") + "," + Motor.CrearParam(dcIns, "Trigliceridos") + "," + Motor.CrearParam(dcIns, "Bun") + "," + Motor.CrearParam(dcIns, "Creatinina") + "," + Motor.CrearParam(dcIns, "AST") + "," + Motor.CrearParam(dcIns, "ALT") + "," + Motor.CrearParam(dcIns, "KOH") + "," + Motor.CrearParam(dcIns, "Frotis") + "," + Motor.CrearParam(dcIns, "Tetanico") + "," + Motor.CrearParam(dcIns, "HepatitisB") + "," + Motor.CrearParam(dcIns, "HepatitisA") + "," + Motor.CrearParam(dcIns, "ConceptoMedico") + "," + Motor.CrearParam(dcIns, "Estrato") + "," + Motor.CrearParam(dcIns, "Soporte") + "," + Motor.CrearParam(dcIns, "Dominancia") + "," + Motor.CrearParam(dcIns, "Antiguedad") + "," + Motor.CrearParam(dcIns, "IMC") + ")";
			// Sets every column except the key, and the WHERE clause matches on CODREGISTRO. A new
			// column has to be added here, in Actualizar's ValorParam calls and in its parameter
			// list, the same as for the insert.
			dcUpd.CommandText = "Update CONDICIONESSALUD_TSS set Seccional=" + Motor.CrearParam(dcUpd, "Seccional") + ", TipoExamen=" + Motor.CrearParam(dcUpd, "TipoExamen") + ", FechaRealizacionExamen=" + Motor.CrearParam(dcUpd, "FechaRealizacionExamen") + ", Ciudad=" + Motor.CrearParam(dcUpd, "Ciudad") + ", Edificio=" + Motor.CrearParam(dcUpd, "Edificio") + ", CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + ", OficiosAnteriores=" + Motor.CrearParam(dcUpd, "OficiosAnteriores") + ", ExposicionPrevia=" + Motor.CrearParam(dcUpd, "ExposicionPrevia") + ", ExposicionActual=" + Motor.CrearParam(dcUpd, "ExposicionActual") + ", UsoEPP=" + Motor.CrearParam(dcUpd, "UsoEPP") + ", CualEPP=" + Motor.CrearParam(dcUpd, "CualEPP") + ", ActividadesExtralaborales=" + Motor.CrearParam(dcUpd, "ActividadesExtralaborales") + ", CualActividad=" + Motor.CrearParam(dcUpd, "CualActividad") + ", AccidenteTrabajo=" + Motor.CrearParam(dcUpd, "AccidenteTrabajo") + ", DiagnosticoAccidente=" + Motor.CrearParam(dcUpd, "DiagnosticoAccidente") + ", EnfermedadProfesional=" + Motor.CrearParam(dcUpd, "EnfermedadProfesional") + ", DiagEnfermedadProfesional=" + Motor.CrearParam(dcUpd, "DiagEnfermedadProfesional") + ", Patologia=" + Motor.CrearParam(dcUpd, "Patologia") + ", Quirurgicos=" + Motor.CrearParam(dcUpd, "Quirurgicos") + ", Traumaticos=" + Motor.CrearParam(dcUpd, "Traumaticos") + ", Hospitalarios=" + Motor.CrearParam(dcUpd, "Hospitalarios") + ", Alergicos=" + Motor.CrearParam(dcUpd, "Alergicos") + ", Farmacologicos=" + Motor.CrearParam(dcUpd, "Farmacologicos") + ", FechaUltimaMenstruacion=" + Motor.CrearParam(dcUpd, "FechaUltimaMenstruacion") + ", GPAVC=" + Motor.CrearParam(dcUpd, "GPAVC") + ", UltimaCitologia=" + Motor.CrearParam(dcUpd, "UltimaCitologia") + ", UltimoExamenMama=" + Motor.CrearParam(dcUpd, "UltimoExamenMama") + ", Tabaquismo=" + Motor.CrearParam(dcUpd, "Tabaquismo") + ", FrecuenciaTabaquismo=" + Motor.CrearParam(dcUpd, "FrecuenciaTabaquismo") + ", TomaLicor=" + Motor.CrearParam(dcUpd, "TomaLicor") + ", FrecuenciaTomaLicor=" + Motor.CrearParam(dcUpd, "FrecuenciaTomaLicor") + ", SustanciasPsicoactivas=" + Motor.CrearParam(dcUpd, "SustanciasPsicoactivas") + ", ActividadFisica=" + Motor.CrearParam(dcUpd, "ActividadFisica") + ", CualActividadFisica=" + Motor.CrearParam(dcUpd, "CualActividadFisica") + ", FrecuenciaActividadFisica=" + Motor.CrearParam(dcUpd, "FrecuenciaActividadFisica") + ", LesionesDeportivas=" + Motor.CrearParam(dcUpd, "LesionesDeportivas") + ", CualLesionesDeportivas=" + Motor.CrearParam(dcUpd, "CualLesionesDeportivas") + ", SistemaAfectado=" + Motor.CrearParam(dcUpd, "SistemaAfectado") + ", Peso=" + Motor.CrearParam(dcUpd, "Peso") + ", Estatura=" + Motor.CrearParam(dcUpd, "Estatura") + ", PresionArterial=" + Motor.CrearParam(dcUpd, "PresionArterial") + ", FrecuenciaCardiaca=" + Motor.CrearParam(dcUpd, "FrecuenciaCardiaca") + ", EstadoGeneral=" + Motor.CrearParam(dcUpd, "EstadoGeneral") + ", EstadoMental=" + Motor.CrearParam(dcUpd, "EstadoMental") + ", ExamenCabeza=" + Motor.CrearParam(dcUpd, "ExamenCabeza") + ", ExamenCuello=" + Motor.CrearParam(dcUpd, "ExamenCuello") + ", ExamenTorax=" + Motor.CrearParam(dcUpd, "ExamenTorax") + ", ExamenAbdomen=" + Motor.CrearParam(dcUpd, "ExamenAbdomen") + ", ExamenGenitoUrinario=" + Motor.CrearParam(dcUpd, "ExamenGenitoUrinario") + ", ExamenOsteomuscular=" + Motor.CrearParam(dcUpd, "ExamenOsteomuscular") + ", ExamenColumnaVertebral=" + Motor.CrearParam(dcUpd, "ExamenColumnaVertebral") + ", ExamenMarcha=" + Motor.CrearParam(dcUpd, "ExamenMarcha") + ", ExamenVascularPeriferico=" + Motor.CrearParam(dcUpd, "ExamenVascularPeriferico") + ", ExamenPielFarenas=" + Motor.CrearParam(dcUpd, "ExamenPielFarenas") + ", TrabajoAlturas=" + Motor.CrearParam(dcUpd, "TrabajoAlturas") + ", ExamenObservacion=" + Motor.CrearParam(dcUpd, "ExamenObservacion") + ", Optometria=" + Motor.CrearParam(dcUpd, "Optometria") + ", AudiometriaDerecho500=" + Motor.CrearParam(dcUpd, "AudiometriaDerecho500") + ", AudiometriaDerecho1000=" + Motor.CrearParam(dcUpd, "AudiometriaDerecho1000") + ", AudiometriaDerecho2000=" + Motor.CrearParam(dcUpd, "AudiometriaDerecho2000") + ", AudiometriaDerecho3000=" + Motor.CrearParam(dcUpd, "AudiometriaDerecho3000") + ", AudiometriaDerecho4000=" + Motor.CrearParam(dcUpd, "AudiometriaDerecho4000") + ", AudiometriaDerecho6000=" + Motor.CrearParam(dcUpd, "AudiometriaDerecho6000") + ", AudiometriaDerecho8000=" + Motor.CrearParam(dcUpd, "AudiometriaDerecho8000") + ", AudiometriaIzquierdo500=" + Motor.CrearParam(dcUpd, "AudiometriaIzquierdo500") + ", AudiometriaIzquierdo1000=" + Motor.CrearParam(dcUpd, "AudiometriaIzquierdo1000") + ", AudiometriaIzquierdo2000=" + Motor.CrearParam(dcUpd, "AudiometriaIzquierdo2000") + ", AudiometriaIzquierdo3000=" + Motor.CrearParam(dcUpd, "AudiometriaIzquierdo3000") + ", AudiometriaIzquierdo4000=" + Motor.CrearParam(dcUpd, "AudiometriaIzquierdo4000") + ", AudiometriaIzquierdo6000=" + Motor.CrearParam(dcUpd, "AudiometriaIzquierdo6000") + ", AudiometriaIzquierdo8000=" + Motor.CrearParam(dcUpd, "AudiometriaIzquierdo8000") + ", AudiometriaInterpretacion=" + Motor.CrearParam(dcUpd, "AudiometriaInterpretacion") + ", Espirometria=" + Motor.CrearParam(dcUpd, "Espirometria") + ", EKG=" + Motor.CrearParam(dcUpd, "EKG") + ", PruebasAltura=" + Motor.CrearParam(dcUpd, "PruebasAltura") + ", ObservacionesAyudas=" + Motor.CrearParam(dcUpd, "ObservacionesAyudas") + ", Hemoclasificacion=" + Motor.CrearParam(dcUpd, "Hemoclasificacion") + ", CuadroHematico=" + Motor.CrearParam(dcUpd, "CuadroHematico") + ", ColesterolTotal=" + Motor.CrearParam(dcUpd, "ColesterolTotal") + ", ColesterolLDL=" + Motor.CrearParam(dcUpd, "ColesterolLDL") + ", ColesterolHDL=" + Motor.CrearParam(dcUpd, "ColesterolHDL") + ", Trigliceridos=" + Motor.CrearParam(dcUpd, "Trigliceridos") + ", Bun=" + Motor.CrearParam(dcUpd, "Bun") + ", Creatinina=" + Motor.CrearParam(dcUpd, "Creatinina") + ", AST=" + Motor.CrearParam(dcUpd, "AST") + ", ALT=" + Motor.CrearParam(dcUpd, "ALT") + ", KOH=" + Motor.CrearParam(dcUpd, "KOH") + ", Frotis=" + Motor.CrearParam(dcUpd, "Frotis") + ", Tetanico=" + Motor.CrearParam(dcUpd, "Tetanico") + ", HepatitisB=" + Motor.CrearParam(dcUpd, "HepatitisB") + ", HepatitisA=" + Motor.CrearParam(dcUpd, "HepatitisA") + ", ConceptoMedico=" + Motor.CrearParam(dcUpd, "ConceptoMedico") + ", Estrato=" + Motor.CrearParam(dcUpd, "Estrato") + ", Soporte=" + Motor.CrearParam(dcUpd, "Soporte") + ", Dominancia=" + Motor.CrearParam(dcUpd, "Dominancia") + ", Antiguedad=" + Motor.CrearParam(dcUpd, "Antiguedad") + ", IMC=" + Motor.CrearParam(dcUpd, "IMC") + " where CODREGISTRO=" + Motor.CrearParam(dcUpd, "CODREGISTRO");
			// This statement touches only CONDICIONESSALUD_TSS. The history, diagnosis and
			// recommendation tables each have their own Eliminar method, which removes rows by the
			// same record code.
			dcDel.CommandText = "Delete from CONDICIONESSALUD_TSS  where CODREGISTRO="+Motor.CrearParam(dcDel, "CODREGISTRO");
			// Selects the same columns the insert writes, filtered on one CODREGISTRO. The loaded
			// table therefore holds only rows with that key.
			dcSel.CommandText = "Select CodRegistro, Seccional, TipoExamen, FechaRealizacionExamen, Ciudad, Edificio, CodEmpleado, OficiosAnteriores, ExposicionPrevia, ExposicionActual, UsoEPP, CualEPP, ActividadesExtralaborales, CualActividad, AccidenteTrabajo, DiagnosticoAccidente, EnfermedadProfesional, DiagEnfermedadProfesional, Patologia, Quirurgicos, Traumaticos, Hospitalarios, Alergicos, Farmacologicos, FechaUltimaMenstruacion, GPAVC, UltimaCitologia, UltimoExamenMama, Tabaquismo, FrecuenciaTabaquismo, TomaLicor, FrecuenciaTomaLicor, SustanciasPsicoactivas, ActividadFisica, CualActividadFisica, FrecuenciaActividadFisica, LesionesDeportivas, CualLesionesDeportivas, SistemaAfectado, Peso, Estatura, PresionArterial, FrecuenciaCardiaca, EstadoGeneral, EstadoMental, ExamenCabeza, ExamenCuello, ExamenTorax, ExamenAbdomen, ExamenGenitoUrinario, ExamenOsteomuscular, ExamenColumnaVertebral, ExamenMarcha, ExamenVascularPeriferico, ExamenPielFarenas, TrabajoAlturas, ExamenObservacion, Optometria, AudiometriaDerecho500, AudiometriaDerecho1000, AudiometriaDerecho2000, AudiometriaDerecho3000, AudiometriaDerecho4000, AudiometriaDerecho6000, AudiometriaDerecho8000, AudiometriaIzquierdo500, AudiometriaIzquierdo1000, AudiometriaIzquierdo2000, AudiometriaIzquierdo3000, AudiometriaIzquierdo4000, AudiometriaIzquierdo6000, AudiometriaIzquierdo8000, AudiometriaInterpretacion, Espirometria, EKG, PruebasAltura, ObservacionesAyudas, Hemoclasificacion, CuadroHematico, ColesterolTotal, ColesterolLDL, ColesterolHDL, Trigliceridos, Bun, Creatinina, AST, ALT, KOH, Frotis, Tetanico, HepatitisB, HepatitisA, ConceptoMedico, Estrato, Soporte, Dominancia, Antiguedad, IMC from CONDICIONESSALUD_TSS  where CODREGISTRO="+Motor.CrearParam(dcSel, "CODREGISTRO");

		}

		/// <summary>
		/// With disposing true, releases the connection, the DataSet and the command objects listed
		/// below. With disposing false, which is the finalizer path, it only drops the references,
		/// because other managed objects may already have been finalized. In both cases
		/// base.Dispose runs last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ( disposing ) 
			{
				cnBD.Dispose();
				dsPrincipal.Dispose();
				dcIns.Dispose();
				dcInsDatos.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
        dcSelFechas.Dispose();
        dcSelCC.Dispose();
			}
			// The fields are set to null on both paths so the instance no longer holds these
			// objects once it has been disposed.
			cnBD = null;
			dsPrincipal = null;
			dcIns = null;
			dcInsDatos = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
      dcSelFechas = null;
      dcSelCC = null;
			// The base cleanup runs only after this class has released its own objects.
			base.Dispose(disposing);
    }

    /// <summary>
    /// Adds one history row that links a main record (CODREGISTRO) and a condition code
    /// (CODCONDICION) to a history value. The steps run in this order: permission check, rebuild of
    /// the shared command, execution, then audit. The audit entry is therefore written only after
    /// EjecutarNoQuery has returned.
    /// </summary>
    public void InsertarAntecedente(object oCodigoRegistro, object oCodCondicion, object oAntecedente)
    {
      // Checks insert permission ("I") on the history table before the shared command is touched,
      // so a refused call leaves dcInsDatos as the previous method left it.
      Motor.Seguridad.Permiso("CONDICIONSALUDANTECEDENTE_TSS", "I");
      // CrearParam adds a new parameter to the command each time it is called. Clearing first
      // keeps the parameters from the previous use of dcInsDatos from staying next to the new
      // ones.
      dcInsDatos.Parameters.Clear();
      // In this form CrearParam takes the value as a third argument, so the placeholder is created
      // and its value set in one step, with no separate ValorParam call.
      dcInsDatos.CommandText = "INSERT INTO CONDICIONSALUDANTECEDENTE_TSS(CODREGISTRO, CODCONDICION, ANTECEDENTE) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " +
        Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodCondicion) + ", " +
        Motor.CrearParam(dcInsDatos, "ANTECEDENTE", oAntecedente) + ")";

      Motor.EjecutarNoQuery(dcInsDatos);
      // Example: record 12, condition 3 and the text X give
      // "CODREGISTRO=12,CODCONDICION=3,ANTECEDENTE=X". ToString is called on each argument at this
      // point, after the row has already been written.
      string auditoria = string.Format("CODREGISTRO={0},CODCONDICION={1},ANTECEDENTE={2}",
        oCodigoRegistro.ToString(), oCodCondicion.ToString(), oAntecedente.ToString());
      Motor.Auditoria.Pista("SO", "CONDICIONSALUDANTECEDENTE_TSS", "I", auditoria);
    }
    /// <summary>
    /// Follows the same steps as InsertarAntecedente for the diagnosis table, storing oCie10 in the
    /// CODCIE10 column of the row for that record and condition.
    /// </summary>
    public void InsertarDiagnostico(object oCodigoRegistro, object oCodCondicion, object oCie10)
    {
      Motor.Seguridad.Permiso("CONDICIONESSALUDDX_TSS ", "I");
      // Same reason as in InsertarAntecedente: the parameters from the previous statement on
      // dcInsDatos are removed before new ones are created.
      dcInsDatos.Parameters.Clear();
      dcInsDatos.CommandText = "INSERT INTO CONDICIONESSALUDDX_TSS (CODREGISTRO, CODCONDICION, CODCIE10) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " +
        Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodCondicion) + ", " +
        Motor.CrearParam(dcInsDatos, "CODCIE10", oCie10) + ")";

      // The insert runs before the audit string is built, so the audit reflects the values that
      // were sent to the database.
      Motor.EjecutarNoQuery(dcInsDatos);
      string auditoria = string.Format("CODREGISTRO={0},CODCONDICION={1},CODCIE10={2}",
      oCodigoRegistro.ToString(), oCodCondicion.ToString(), oCie10.ToString());
      Motor.Auditoria.Pista("SO", "CONDICIONESSALUDDX_TSS ", "I", auditoria);
    }

    /// <summary>
    /// Follows the same steps for the recommendation table. The placeholder for oRecomendacion is
    /// created under the name CODCIE10, and the value reaches the RECOMENDACION column through its
    /// position in the VALUES list. The audit text uses the label CODCIE10 as well.
    /// </summary>
    public void InsertarRecomendacion(object oCodigoRegistro, object oCodCondicion, object oRecomendacion)
    {
      Motor.Seguridad.Permiso("CONDICIONESSALUDRECO_TSS ", "I");
      dcInsDatos.Parameters.Clear();
      dcInsDatos.CommandText = "INSERT INTO CONDICIONESSALUDRECO_TSS (CODREGISTRO, CODCONDICION, RECOMENDACION) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " +
        Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodCondicion) + ", " +
        Motor.CrearParam(dcInsDatos, "CODCIE10", oRecomendacion) + ")";

      // Runs the insert on the shared connection. If it throws, the audit call below is not
      // reached.
      Motor.EjecutarNoQuery(dcInsDatos);
      string auditoria = string.Format("CODREGISTRO={0},CODCONDICION={1},CODCIE10={2}",
      oCodigoRegistro.ToString(), oCodCondicion.ToString(), oRecomendacion.ToString());
      Motor.Auditoria.Pista("SO", "CONDICIONESSALUDRECO_TSS ", "I", auditoria);
    }


    /// <summary>
    /// Inserts one main exam row. Every argument is an object passed straight to the command, so
    /// type conversion and the handling of empty values are left to Motor.ValorParam and the
    /// database. The steps run in this order: build the audit text, check permission, bind the
    /// values, execute, write the audit trail.
    /// </summary>
    public void Insertar(object CodRegistro, object Seccional, object TipoExamen, object FechaRealizacionExamen, object Ciudad, object Edificio, object CodEmpleado, object OficiosAnteriores, object ExposicionPrevia, object ExposicionActual, object UsoEPP, object CualEPP, object ActividadesExtralaborales, object CualActividad, object AccidenteTrabajo, object DiagnosticoAccidente, object EnfermedadProfesional, object DiagEnfermedadProfesional, object Patologia, object Quirurgicos, object Traumaticos, object Hospitalarios, object Alergicos, object Farmacologicos, object FechaUltimaMenstruacion, object GPAVC, object UltimaCitologia, object UltimoExamenMama, object Tabaquismo, object FrecuenciaTabaquismo, object TomaLicor, object FrecuenciaTomaLicor, object SustanciasPsicoactivas, object ActividadFisica, object CualActividadFisica, object FrecuenciaActividadFisica, object LesionesDeportivas, object CualLesionesDeportivas, object SistemaAfectado, object Peso, object Estatura, object PresionArterial, object FrecuenciaCardiaca, object EstadoGeneral, object EstadoMental, object ExamenCabeza, object ExamenCuello, object ExamenTorax, object ExamenAbdomen, object ExamenGenitoUrinario, object ExamenOsteomuscular, object ExamenColumnaVertebral, object ExamenMarcha, object ExamenVascularPeriferico, object ExamenPielFarenas, object TrabajoAlturas, object ExamenObservacion, object Optometria, object AudiometriaDerecho500, object AudiometriaDerecho1000, object AudiometriaDerecho2000, object AudiometriaDerecho3000, object AudiometriaDerecho4000, object AudiometriaDerecho6000, object AudiometriaDerecho8000, object AudiometriaIzquierdo500, object AudiometriaIzquierdo1000, object AudiometriaIzquierdo2000, object AudiometriaIzquierdo3000, object AudiometriaIzquierdo4000, object AudiometriaIzquierdo6000, object AudiometriaIzquierdo8000, object AudiometriaInterpretacion, object Espirometria, object EKG, object PruebasAltura, object ObservacionesAyudas, object Hemoclasificacion, object CuadroHematico, object ColesterolTotal, object ColesterolLDL, object ColesterolHDL, object Trigliceridos, object Bun, object Creatinina, object AST, object ALT, object KOH, object Frotis, object Tetanico, object HepatitisB, object HepatitisA, object ConceptoMedico, object Estrato, object Soporte, object oDominancia, object oAntiguedad, object oIMC)
		{
			// This runs first and calls ToString on each argument, so a null argument throws
			// NullReferenceException here, before the permission check or any database call.
			// Callers must pass DBNull.Value for empty fields; it turns into an empty string here.
			// Example: CodRegistro 5 and Seccional 2 start the text as " CodRegistro=5
			// Seccional=2".
			string auditoria = " CodRegistro=" + CodRegistro.ToString() + " Seccional=" + Seccional.ToString() + " TipoExamen=" + TipoExamen.ToString() + " FechaRealizacionExamen=" + FechaRealizacionExamen.ToString() + " Ciudad=" + Ciudad.ToString() + " Edificio=" + Edificio.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " OficiosAnteriores=" + OficiosAnteriores.ToString() + " ExposicionPrevia=" + ExposicionPrevia.ToString() + " ExposicionActual=" + ExposicionActual.ToString() + " UsoEPP=" + UsoEPP.ToString() + " CualEPP=" + CualEPP.ToString() + " ActividadesExtralaborales=" + ActividadesExtralaborales.ToString() + " CualActividad=" + CualActividad.ToString() + " AccidenteTrabajo=" + AccidenteTrabajo.ToString() + " DiagnosticoAccidente=" + DiagnosticoAccidente.ToString() + " EnfermedadProfesional=" + EnfermedadProfesional.ToString() + " DiagEnfermedadProfesional=" + DiagEnfermedadProfesional.ToString() + " Patologia=" + Patologia.ToString() + " Quirurgicos=" + Quirurgicos.ToString() + " Traumaticos=" + Traumaticos.ToString() + " Hospitalarios=" + Hospitalarios.ToString() + " Alergicos=" + Alergicos.ToString() + " Farmacologicos=" + Farmacologicos.ToString() + " FechaUltimaMenstruacion=" + FechaUltimaMenstruacion.ToString() + " GPAVC=" + GPAVC.ToString() + " UltimaCitologia=" + UltimaCitologia.ToString() + " UltimoExamenMama=" + UltimoExamenMama.ToString() + " Tabaquismo=" + Tabaquismo.ToString() + " TomaLicor=" + TomaLicor.ToString() + " SustanciasPsicoactivas=" + SustanciasPsicoactivas.ToString() + " ActividadFisica=" + ActividadFisica.ToString() + " CualActividadFisica=" + CualActividadFisica.ToString() + " LesionesDeportivas=" + LesionesDeportivas.ToString() + " CualLesionesDeportivas=" + CualLesionesDeportivas.ToString() + " SistemaAfectado=" + SistemaAfectado.ToString() + " Peso=" + Peso.ToString() + " Estatura=" + Estatura.ToString() + " PresionArterial=" + PresionArterial.ToString() + " FrecuenciaCardiaca=" + FrecuenciaCardiaca.ToString() + " EstadoGeneral=" + EstadoGeneral.ToString() + " EstadoMental=" + EstadoMental.ToString() + " ExamenCabeza=" + ExamenCabeza.ToString() + " ExamenCuello=" + ExamenCuello.ToString() + " ExamenTorax=" + ExamenTorax.ToString() + " ExamenAbdomen=" + ExamenAbdomen.ToString() + " ExamenGenitoUrinario=" + ExamenGenitoUrinario.ToString() + " ExamenOsteomuscular=" + ExamenOsteomuscular.ToString() + " ExamenColumnaVertebral=" + ExamenColumnaVertebral.ToString() + " ExamenMarcha=" + ExamenMarcha.ToString() + " ExamenVascularPeriferico=" + ExamenVascularPeriferico.ToString() + " ExamenPielFarenas=" + ExamenPielFarenas.ToString() + " TrabajoAlturas=" + TrabajoAlturas.ToString() + " ExamenObservacion=" + ExamenObservacion.ToString() + " Optometria=" + Optometria.ToString() + " AudiometriaDerecho500=" + AudiometriaDerecho500.ToString() + " AudiometriaDerecho1000=" + AudiometriaDerecho1000.ToString() + " AudiometriaDerecho2000=" + AudiometriaDerecho2000.ToString() + " AudiometriaDerecho3000=" + AudiometriaDerecho3000.ToString() + " AudiometriaDerecho4000=" + AudiometriaDerecho4000.ToString() + " AudiometriaDerecho6000=" + AudiometriaDerecho6000.ToString() + " AudiometriaDerecho8000=" + AudiometriaDerecho8000.ToString() + " AudiometriaIzquierdo500=" + AudiometriaIzquierdo500.ToString() + " AudiometriaIzquierdo1000=" + AudiometriaIzquierdo1000.ToString() + " AudiometriaIzquierdo2000=" + AudiometriaIzquierdo2000.ToString() + " AudiometriaIzquierdo3000=" + AudiometriaIzquierdo3000.ToString() + " AudiometriaIzquierdo4000=" + AudiometriaIzquierdo4000.ToString() + " AudiometriaIzquierdo6000=" + AudiometriaIzquierdo6000.ToString() + " AudiometriaIzquierdo8000=" + AudiometriaIzquierdo8000.ToString() + " AudiometriaInterpretacion=" + AudiometriaInterpretacion.ToString() + " Espirometria=" + Espirometria.ToString() + " EKG=" + EKG.ToString() + " PruebasAltura=" + PruebasAltura.ToString() + " ObservacionesAyudas=" + ObservacionesAyudas.ToString() + " Hemoclasificacion=" + Hemoclasificacion.ToString() + " CuadroHematico=" + CuadroHematico.ToString() + " ColesterolTotal=" + ColesterolTotal.ToString() + " ColesterolLDL=" + ColesterolLDL.ToString() + " ColesterolHDL=" + ColesterolHDL.ToString() + " Trigliceridos=" + Trigliceridos.ToString() + " Bun=" + Bun.ToString() + " Creatinina=" + Creatinina.ToString() + " AST=" + AST.ToString() + " ALT=" + ALT.ToString() + " KOH=" + KOH.ToString() + " Frotis=" + Frotis.ToString() + " Tetanico=" + Tetanico.ToString() + " HepatitisB=" + HepatitisB.ToString() + " HepatitisA=" + HepatitisA.ToString() + " ConceptoMedico=" + ConceptoMedico.ToString() + " Soporte=" + Soporte.ToString() + " Dominancia=" + oDominancia.ToString() + " Antiguedad=" + oAntiguedad.ToString() + " IMC=" + oIMC.ToString();
			// Operation letter "I" marks an insert on the main table. Actualizar, Seleccionar and
			// Borrar use "U", "S" and "D" for the same table.
			Motor.Seguridad.Permiso("CONDICIONESSALUD_TSS", "I");
			// Each value is set on the parameter that the constructor registered under the same
			// name with CrearParam. Renaming a column therefore means changing the name in both
			// places.
			Motor.ValorParam(dcIns, "CodRegistro", CodRegistro);
			Motor.ValorParam(dcIns, "Seccional", Seccional);
			Motor.ValorParam(dcIns, "TipoExamen", TipoExamen);
			Motor.ValorParam(dcIns, "FechaRealizacionExamen", FechaRealizacionExamen);
			Motor.ValorParam(dcIns, "Ciudad", Ciudad);
			Motor.ValorParam(dcIns, "Edificio", Edificio);
			Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns, "OficiosAnteriores", OficiosAnteriores);
			Motor.ValorParam(dcIns, "ExposicionPrevia", ExposicionPrevia);
			Motor.ValorParam(dcIns, "ExposicionActual", ExposicionActual);
			Motor.ValorParam(dcIns, "UsoEPP", UsoEPP);
			Motor.ValorParam(dcIns, "CualEPP", CualEPP);
			Motor.ValorParam(dcIns, "ActividadesExtralaborales", ActividadesExtralaborales);
			Motor.ValorParam(dcIns, "CualActividad", CualActividad);
			Motor.ValorParam(dcIns, "AccidenteTrabajo", AccidenteTrabajo);
			Motor.ValorParam(dcIns, "DiagnosticoAccidente", DiagnosticoAccidente);
			Motor.ValorParam(dcIns, "EnfermedadProfesional", EnfermedadProfesional);
			Motor.ValorParam(dcIns, "DiagEnfermedadProfesional", DiagEnfermedadProfesional);
			Motor.ValorParam(dcIns, "Patologia", Patologia);
			Motor.ValorParam(dcIns, "Quirurgicos", Quirurgicos);
			Motor.ValorParam(dcIns, "Traumaticos", Traumaticos);
			Motor.ValorParam(dcIns, "Hospitalarios", Hospitalarios);
			Motor.ValorParam(dcIns, "Alergicos", Alergicos);
			Motor.ValorParam(dcIns, "Farmacologicos", Farmacologicos);
			Motor.ValorParam(dcIns, "FechaUltimaMenstruacion", FechaUltimaMenstruacion);
			Motor.ValorParam(dcIns, "GPAVC", GPAVC);
			Motor.ValorParam(dcIns, "UltimaCitologia", UltimaCitologia);
			Motor.ValorParam(dcIns, "UltimoExamenMama", UltimoExamenMama);
			Motor.ValorParam(dcIns, "Tabaquismo", Tabaquismo);
			Motor.ValorParam(dcIns, "FrecuenciaTabaquismo", FrecuenciaTabaquismo);
			Motor.ValorParam(dcIns, "TomaLicor", TomaLicor);
			Motor.ValorParam(dcIns, "FrecuenciaTomaLicor", FrecuenciaTomaLicor);
			Motor.ValorParam(dcIns, "SustanciasPsicoactivas", SustanciasPsicoactivas);
			Motor.ValorParam(dcIns, "ActividadFisica", ActividadFisica);
			Motor.ValorParam(dcIns, "CualActividadFisica", CualActividadFisica);
			Motor.ValorParam(dcIns, "FrecuenciaActividadFisica", FrecuenciaActividadFisica);
			Motor.ValorParam(dcIns, "LesionesDeportivas", LesionesDeportivas);
			Motor.ValorParam(dcIns, "CualLesionesDeportivas", CualLesionesDeportivas);
			Motor.ValorParam(dcIns, "SistemaAfectado", SistemaAfectado);
			Motor.ValorParam(dcIns, "Peso", Peso);
			Motor.ValorParam(dcIns, "Estatura", Estatura);
			Motor.ValorParam(dcIns, "PresionArterial", PresionArterial);
			Motor.ValorParam(dcIns, "FrecuenciaCardiaca", FrecuenciaCardiaca);
			Motor.ValorParam(dcIns, "EstadoGeneral", EstadoGeneral);
			Motor.ValorParam(dcIns, "EstadoMental", EstadoMental);
			Motor.ValorParam(dcIns, "ExamenCabeza", ExamenCabeza);
			Motor.ValorParam(dcIns, "ExamenCuello", ExamenCuello);
			Motor.ValorParam(dcIns, "ExamenTorax", ExamenTorax);
			Motor.ValorParam(dcIns, "ExamenAbdomen", ExamenAbdomen);
			Motor.ValorParam(dcIns, "ExamenGenitoUrinario", ExamenGenitoUrinario);
			Motor.ValorParam(dcIns, "ExamenOsteomuscular", ExamenOsteomuscular);
			Motor.ValorParam(dcIns, "ExamenColumnaVertebral", ExamenColumnaVertebral);
			Motor.ValorParam(dcIns, "ExamenMarcha", ExamenMarcha);
			Motor.ValorParam(dcIns, "ExamenVascularPeriferico", ExamenVascularPeriferico);
			Motor.ValorParam(dcIns, "ExamenPielFarenas", ExamenPielFarenas);
			Motor.ValorParam(dcIns, "TrabajoAlturas", TrabajoAlturas);
			Motor.ValorParam(dcIns, "ExamenObservacion", ExamenObservacion);
			Motor.ValorParam(dcIns, "Optometria", Optometria);
			Motor.ValorParam(dcIns, "AudiometriaDerecho500", AudiometriaDerecho500);
			Motor.ValorParam(dcIns, "AudiometriaDerecho1000", AudiometriaDerecho1000);
			Motor.ValorParam(dcIns, "AudiometriaDerecho2000", AudiometriaDerecho2000);
			Motor.ValorParam(dcIns, "AudiometriaDerecho3000", AudiometriaDerecho3000);
			Motor.ValorParam(dcIns, "AudiometriaDerecho4000", AudiometriaDerecho4000);
			Motor.ValorParam(dcIns, "AudiometriaDerecho6000", AudiometriaDerecho6000);
			Motor.ValorParam(dcIns, "AudiometriaDerecho8000", AudiometriaDerecho8000);
			Motor.ValorParam(dcIns, "AudiometriaIzquierdo500", AudiometriaIzquierdo500);
			Motor.ValorParam(dcIns, "AudiometriaIzquierdo1000", AudiometriaIzquierdo1000);
			Motor.ValorParam(dcIns, "AudiometriaIzquierdo2000", AudiometriaIzquierdo2000);
			Motor.ValorParam(dcIns, "AudiometriaIzquierdo3000", AudiometriaIzquierdo3000);
			Motor.ValorParam(dcIns, "AudiometriaIzquierdo4000", AudiometriaIzquierdo4000);
			Motor.ValorParam(dcIns, "AudiometriaIzquierdo6000", AudiometriaIzquierdo6000);
			Motor.ValorParam(dcIns, "AudiometriaIzquierdo8000", AudiometriaIzquierdo8000);
			Motor.ValorParam(dcIns, "AudiometriaInterpretacion", AudiometriaInterpretacion);
			Motor.ValorParam(dcIns, "Espirometria", Espirometria);
			Motor.ValorParam(dcIns, "EKG", EKG);
			Motor.ValorParam(dcIns, "PruebasAltura", PruebasAltura);
			Motor.ValorParam(dcIns, "ObservacionesAyudas", ObservacionesAyudas);
			Motor.ValorParam(dcIns, "Hemoclasificacion", Hemoclasificacion);
			Motor.ValorParam(dcIns, "CuadroHematico", CuadroHematico);
			Motor.ValorParam(dcIns, "ColesterolTotal", ColesterolTotal);
			Motor.ValorParam(dcIns, "ColesterolLDL", ColesterolLDL);
			Motor.ValorParam(dcIns, "ColesterolHDL", ColesterolHDL);
			Motor.ValorParam(dcIns, "Trigliceridos", Trigliceridos);
			Motor.ValorParam(dcIns, "Bun", Bun);
			Motor.ValorParam(dcIns, "Creatinina", Creatinina);
			Motor.ValorParam(dcIns, "AST", AST);
			Motor.ValorParam(dcIns, "ALT", ALT);
			Motor.ValorParam(dcIns, "KOH", KOH);
			Motor.ValorParam(dcIns, "Frotis", Frotis);
			Motor.ValorParam(dcIns, "Tetanico", Tetanico);
			Motor.ValorParam(dcIns, "HepatitisB", HepatitisB);
			Motor.ValorParam(dcIns, "HepatitisA", HepatitisA);
			Motor.ValorParam(dcIns, "ConceptoMedico", ConceptoMedico);
			Motor.ValorParam(dcIns, "Estrato", Estrato);
			Motor.ValorParam(dcIns, "Soporte", Soporte);
			// The three parameters with the o prefix go to the Dominancia, Antiguedad and IMC
			// columns. IMC is stored as given and is not computed here from Peso and Estatura.
			Motor.ValorParam(dcIns, "Dominancia", oDominancia);
			Motor.ValorParam(dcIns, "Antiguedad", oAntiguedad);
			Motor.ValorParam(dcIns, "IMC", oIMC);
			// Runs the insert through Motor. If it throws, the audit call below is not reached.
			Motor.EjecutarNoQuery(dcIns);
			// The audit entry uses the text built at the start of the method, so it records the
			// arguments as the caller passed them.
			Motor.Auditoria.Pista("SO", "CONDICIONESSALUD_TSS", "I", auditoria);
		}

		/// <summary>
		/// Overwrites every non-key column of the row whose CODREGISTRO matches. There is no
		/// partial update, so callers must pass the full current record, including fields that did
		/// not change. The steps run in the same order as in Insertar: audit text, permission,
		/// binding, execution, audit trail.
		/// </summary>
		public void Actualizar(object CodRegistro, object Seccional, object TipoExamen, object FechaRealizacionExamen, object Ciudad, object Edificio, object CodEmpleado, object OficiosAnteriores, object ExposicionPrevia, object ExposicionActual, object UsoEPP, object CualEPP, object ActividadesExtralaborales, object CualActividad, object AccidenteTrabajo, object DiagnosticoAccidente, object EnfermedadProfesional, object DiagEnfermedadProfesional, object Patologia, object Quirurgicos, object Traumaticos, object Hospitalarios, object Alergicos, object Farmacologicos, object FechaUltimaMenstruacion, object GPAVC, object UltimaCitologia, object UltimoExamenMama, object Tabaquismo, object FrecuenciaTabaquismo, object TomaLicor, object FrecuenciaTomaLicor, object SustanciasPsicoactivas, object ActividadFisica, object CualActividadFisica, object FrecuenciaActividadFisica, object LesionesDeportivas, object CualLesionesDeportivas, object SistemaAfectado, object Peso, object Estatura, object PresionArterial, object FrecuenciaCardiaca, object EstadoGeneral, object EstadoMental, object ExamenCabeza, object ExamenCuello, object ExamenTorax, object ExamenAbdomen, object ExamenGenitoUrinario, object ExamenOsteomuscular, object ExamenColumnaVertebral, object ExamenMarcha, object ExamenVascularPeriferico, object ExamenPielFarenas, object TrabajoAlturas, object ExamenObservacion, object Optometria, object AudiometriaDerecho500, object AudiometriaDerecho1000, object AudiometriaDerecho2000, object AudiometriaDerecho3000, object AudiometriaDerecho4000, object AudiometriaDerecho6000, object AudiometriaDerecho8000, object AudiometriaIzquierdo500, object AudiometriaIzquierdo1000, object AudiometriaIzquierdo2000, object AudiometriaIzquierdo3000, object AudiometriaIzquierdo4000, object AudiometriaIzquierdo6000, object AudiometriaIzquierdo8000, object AudiometriaInterpretacion, object Espirometria, object EKG, object PruebasAltura, object ObservacionesAyudas, object Hemoclasificacion, object CuadroHematico, object ColesterolTotal, object ColesterolLDL, object ColesterolHDL, object Trigliceridos, object Bun, object Creatinina, object AST, object ALT, object KOH, object Frotis, object Tetanico, object HepatitisB, object HepatitisA, object ConceptoMedico, object Estrato, object Soporte, object oDominancia, object oAntiguedad, object oIMC)
		{
			// As in Insertar, ToString is called on every argument first, so a null argument
			// throws before the permission check and before any value is bound.
			string auditoria = " CodRegistro=" + CodRegistro.ToString() + " Seccional=" + Seccional.ToString() + " TipoExamen=" + TipoExamen.ToString() + " FechaRealizacionExamen=" + FechaRealizacionExamen.ToString() + " Ciudad=" + Ciudad.ToString() + " Edificio=" + Edificio.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " OficiosAnteriores=" + OficiosAnteriores.ToString() + " ExposicionPrevia=" + ExposicionPrevia.ToString() + " ExposicionActual=" + ExposicionActual.ToString() + " UsoEPP=" + UsoEPP.ToString() + " CualEPP=" + CualEPP.ToString() + " ActividadesExtralaborales=" + ActividadesExtralaborales.ToString() + " CualActividad=" + CualActividad.ToString() + " AccidenteTrabajo=" + AccidenteTrabajo.ToString() + " DiagnosticoAccidente=" + DiagnosticoAccidente.ToString() + " EnfermedadProfesional=" + EnfermedadProfesional.ToString() + " DiagEnfermedadProfesional=" + DiagEnfermedadProfesional.ToString() + " Patologia=" + Patologia.ToString() + " Quirurgicos=" + Quirurgicos.ToString() + " Traumaticos=" + Traumaticos.ToString() + " Hospitalarios=" + Hospitalarios.ToString() + " Alergicos=" + Alergicos.ToString() + " Farmacologicos=" + Farmacologicos.ToString() + " FechaUltimaMenstruacion=" + FechaUltimaMenstruacion.ToString() + " GPAVC=" + GPAVC.ToString() + " UltimaCitologia=" + UltimaCitologia.ToString() + " UltimoExamenMama=" + UltimoExamenMama.ToString() + " Tabaquismo=" + Tabaquismo.ToString() + " TomaLicor=" + TomaLicor.ToString() + " SustanciasPsicoactivas=" + SustanciasPsicoactivas.ToString() + " ActividadFisica=" + ActividadFisica.ToString() + " CualActividadFisica=" + CualActividadFisica.ToString() + " LesionesDeportivas=" + LesionesDeportivas.ToString() + " CualLesionesDeportivas=" + CualLesionesDeportivas.ToString() + " SistemaAfectado=" + SistemaAfectado.ToString() + " Peso=" + Peso.ToString() + " Estatura=" + Estatura.ToString() + " PresionArterial=" + PresionArterial.ToString() + " FrecuenciaCardiaca=" + FrecuenciaCardiaca.ToString() + " EstadoGeneral=" + EstadoGeneral.ToString() + " EstadoMental=" + EstadoMental.ToString() + " ExamenCabeza=" + ExamenCabeza.ToString() + " ExamenCuello=" + ExamenCuello.ToString() + " ExamenTorax=" + ExamenTorax.ToString() + " ExamenAbdomen=" + ExamenAbdomen.ToString() + " ExamenGenitoUrinario=" + ExamenGenitoUrinario.ToString() + " ExamenOsteomuscular=" + ExamenOsteomuscular.ToString() + " ExamenColumnaVertebral=" + ExamenColumnaVertebral.ToString() + " ExamenMarcha=" + ExamenMarcha.ToString() + " ExamenVascularPeriferico=" + ExamenVascularPeriferico.ToString() + " ExamenPielFarenas=" + ExamenPielFarenas.ToString() + " TrabajoAlturas=" + TrabajoAlturas.ToString() + " ExamenObservacion=" + ExamenObservacion.ToString() + " Optometria=" + Optometria.ToString() + " AudiometriaDerecho500=" + AudiometriaDerecho500.ToString() + " AudiometriaDerecho1000=" + AudiometriaDerecho1000.ToString() + " AudiometriaDerecho2000=" + AudiometriaDerecho2000.ToString() + " AudiometriaDerecho3000=" + AudiometriaDerecho3000.ToString() + " AudiometriaDerecho4000=" + AudiometriaDerecho4000.ToString() + " AudiometriaDerecho6000=" + AudiometriaDerecho6000.ToString() + " AudiometriaDerecho8000=" + AudiometriaDerecho8000.ToString() + " AudiometriaIzquierdo500=" + AudiometriaIzquierdo500.ToString() + " AudiometriaIzquierdo1000=" + AudiometriaIzquierdo1000.ToString() + " AudiometriaIzquierdo2000=" + AudiometriaIzquierdo2000.ToString() + " AudiometriaIzquierdo3000=" + AudiometriaIzquierdo3000.ToString() + " AudiometriaIzquierdo4000=" + AudiometriaIzquierdo4000.ToString() + " AudiometriaIzquierdo6000=" + AudiometriaIzquierdo6000.ToString() + " AudiometriaIzquierdo8000=" + AudiometriaIzquierdo8000.ToString() + " AudiometriaInterpretacion=" + AudiometriaInterpretacion.ToString() + " Espirometria=" + Espirometria.ToString() + " EKG=" + EKG.ToString() + " PruebasAltura=" + PruebasAltura.ToString() + " ObservacionesAyudas=" + ObservacionesAyudas.ToString() + " Hemoclasificacion=" + Hemoclasificacion.ToString() + " CuadroHematico=" + CuadroHematico.ToString() + " ColesterolTotal=" + ColesterolTotal.ToString() + " ColesterolLDL=" + ColesterolLDL.ToString() + " ColesterolHDL=" + ColesterolHDL.ToString() + " Trigliceridos=" + Trigliceridos.ToString() + " Bun=" + Bun.ToString() + " Creatinina=" + Creatinina.ToString() + " AST=" + AST.ToString() + " ALT=" + ALT.ToString() + " KOH=" + KOH.ToString() + " Frotis=" + Frotis.ToString() + " Tetanico=" + Tetanico.ToString() + " HepatitisB=" + HepatitisB.ToString() + " HepatitisA=" + HepatitisA.ToString() + " ConceptoMedico=" + ConceptoMedico.ToString() + " Soporte=" + Soporte.ToString() + " Dominancia=" + oDominancia.ToString() + " Antiguedad=" + oAntiguedad.ToString() + " IMC=" + oIMC.ToString();
			Motor.Seguridad.Permiso("CONDICIONESSALUD_TSS", "U");
			// The key is not in the SET list of dcUpd. Its value only picks the row, so
			// CODREGISTRO itself cannot be changed through this method.
			Motor.ValorParam(dcUpd, "CodRegistro", CodRegistro);
			Motor.ValorParam(dcUpd, "Seccional", Seccional);
			Motor.ValorParam(dcUpd, "TipoExamen", TipoExamen);
			Motor.ValorParam(dcUpd, "FechaRealizacionExamen", FechaRealizacionExamen);
			Motor.ValorParam(dcUpd, "Ciudad", Ciudad);
			Motor.ValorParam(dcUpd, "Edificio", Edificio);
			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "OficiosAnteriores", OficiosAnteriores);
			Motor.ValorParam(dcUpd, "ExposicionPrevia", ExposicionPrevia);
			Motor.ValorParam(dcUpd, "ExposicionActual", ExposicionActual);
			Motor.ValorParam(dcUpd, "UsoEPP", UsoEPP);
			Motor.ValorParam(dcUpd, "CualEPP", CualEPP);
			Motor.ValorParam(dcUpd, "ActividadesExtralaborales", ActividadesExtralaborales);
			Motor.ValorParam(dcUpd, "CualActividad", CualActividad);
			Motor.ValorParam(dcUpd, "AccidenteTrabajo", AccidenteTrabajo);
			Motor.ValorParam(dcUpd, "DiagnosticoAccidente", DiagnosticoAccidente);
			Motor.ValorParam(dcUpd, "EnfermedadProfesional", EnfermedadProfesional);
			Motor.ValorParam(dcUpd, "DiagEnfermedadProfesional", DiagEnfermedadProfesional);
			Motor.ValorParam(dcUpd, "Patologia", Patologia);
			Motor.ValorParam(dcUpd, "Quirurgicos", Quirurgicos);
			Motor.ValorParam(dcUpd, "Traumaticos", Traumaticos);
			Motor.ValorParam(dcUpd, "Hospitalarios", Hospitalarios);
			Motor.ValorParam(dcUpd, "Alergicos", Alergicos);
			Motor.ValorParam(dcUpd, "Farmacologicos", Farmacologicos);
			Motor.ValorParam(dcUpd, "FechaUltimaMenstruacion", FechaUltimaMenstruacion);
			Motor.ValorParam(dcUpd, "GPAVC", GPAVC);
			Motor.ValorParam(dcUpd, "UltimaCitologia", UltimaCitologia);
			Motor.ValorParam(dcUpd, "UltimoExamenMama", UltimoExamenMama);
			Motor.ValorParam(dcUpd, "Tabaquismo", Tabaquismo);
			Motor.ValorParam(dcUpd, "FrecuenciaTabaquismo", FrecuenciaTabaquismo);
			Motor.ValorParam(dcUpd, "TomaLicor", TomaLicor);
			Motor.ValorParam(dcUpd, "FrecuenciaTomaLicor", FrecuenciaTomaLicor);
			Motor.ValorParam(dcUpd, "SustanciasPsicoactivas", SustanciasPsicoactivas);
			Motor.ValorParam(dcUpd, "ActividadFisica", ActividadFisica);
			Motor.ValorParam(dcUpd, "CualActividadFisica", CualActividadFisica);
			Motor.ValorParam(dcUpd, "FrecuenciaActividadFisica", FrecuenciaActividadFisica);
			Motor.ValorParam(dcUpd, "LesionesDeportivas", LesionesDeportivas);
			Motor.ValorParam(dcUpd, "CualLesionesDeportivas", CualLesionesDeportivas);
			Motor.ValorParam(dcUpd, "SistemaAfectado", SistemaAfectado);
			Motor.ValorParam(dcUpd, "Peso", Peso);
			Motor.ValorParam(dcUpd, "Estatura", Estatura);
			Motor.ValorParam(dcUpd, "PresionArterial", PresionArterial);
			Motor.ValorParam(dcUpd, "FrecuenciaCardiaca", FrecuenciaCardiaca);
			Motor.ValorParam(dcUpd, "EstadoGeneral", EstadoGeneral);
			Motor.ValorParam(dcUpd, "EstadoMental", EstadoMental);
			Motor.ValorParam(dcUpd, "ExamenCabeza", ExamenCabeza);
			Motor.ValorParam(dcUpd, "ExamenCuello", ExamenCuello);
			Motor.ValorParam(dcUpd, "ExamenTorax", ExamenTorax);
			Motor.ValorParam(dcUpd, "ExamenAbdomen", ExamenAbdomen);
			Motor.ValorParam(dcUpd, "ExamenGenitoUrinario", ExamenGenitoUrinario);
			Motor.ValorParam(dcUpd, "ExamenOsteomuscular", ExamenOsteomuscular);
			Motor.ValorParam(dcUpd, "ExamenColumnaVertebral", ExamenColumnaVertebral);
			Motor.ValorParam(dcUpd, "ExamenMarcha", ExamenMarcha);
			Motor.ValorParam(dcUpd, "ExamenVascularPeriferico", ExamenVascularPeriferico);
			Motor.ValorParam(dcUpd, "ExamenPielFarenas", ExamenPielFarenas);
			Motor.ValorParam(dcUpd, "TrabajoAlturas", TrabajoAlturas);
			Motor.ValorParam(dcUpd, "ExamenObservacion", ExamenObservacion);
			Motor.ValorParam(dcUpd, "Optometria", Optometria);
			Motor.ValorParam(dcUpd, "AudiometriaDerecho500", AudiometriaDerecho500);
			Motor.ValorParam(dcUpd, "AudiometriaDerecho1000", AudiometriaDerecho1000);
			Motor.ValorParam(dcUpd, "AudiometriaDerecho2000", AudiometriaDerecho2000);
			Motor.ValorParam(dcUpd, "AudiometriaDerecho3000", AudiometriaDerecho3000);
			Motor.ValorParam(dcUpd, "AudiometriaDerecho4000", AudiometriaDerecho4000);
			Motor.ValorParam(dcUpd, "AudiometriaDerecho6000", AudiometriaDerecho6000);
			Motor.ValorParam(dcUpd, "AudiometriaDerecho8000", AudiometriaDerecho8000);
			Motor.ValorParam(dcUpd, "AudiometriaIzquierdo500", AudiometriaIzquierdo500);
			Motor.ValorParam(dcUpd, "AudiometriaIzquierdo1000", AudiometriaIzquierdo1000);
			Motor.ValorParam(dcUpd, "AudiometriaIzquierdo2000", AudiometriaIzquierdo2000);
			Motor.ValorParam(dcUpd, "AudiometriaIzquierdo3000", AudiometriaIzquierdo3000);
			Motor.ValorParam(dcUpd, "AudiometriaIzquierdo4000", AudiometriaIzquierdo4000);
			Motor.ValorParam(dcUpd, "AudiometriaIzquierdo6000", AudiometriaIzquierdo6000);
			Motor.ValorParam(dcUpd, "AudiometriaIzquierdo8000", AudiometriaIzquierdo8000);
			Motor.ValorParam(dcUpd, "AudiometriaInterpretacion", AudiometriaInterpretacion);
			Motor.ValorParam(dcUpd, "Espirometria", Espirometria);
			Motor.ValorParam(dcUpd, "EKG", EKG);
			Motor.ValorParam(dcUpd, "PruebasAltura", PruebasAltura);
			Motor.ValorParam(dcUpd, "ObservacionesAyudas", ObservacionesAyudas);
			Motor.ValorParam(dcUpd, "Hemoclasificacion", Hemoclasificacion);
			Motor.ValorParam(dcUpd, "CuadroHematico", CuadroHematico);
			Motor.ValorParam(dcUpd, "ColesterolTotal", ColesterolTotal);
			Motor.ValorParam(dcUpd, "ColesterolLDL", ColesterolLDL);
			Motor.ValorParam(dcUpd, "ColesterolHDL", ColesterolHDL);
			Motor.ValorParam(dcUpd, "Trigliceridos", Trigliceridos);
			Motor.ValorParam(dcUpd, "Bun", Bun);
			Motor.ValorParam(dcUpd, "Creatinina", Creatinina);
			Motor.ValorParam(dcUpd, "AST", AST);
			Motor.ValorParam(dcUpd, "ALT", ALT);
			Motor.ValorParam(dcUpd, "KOH", KOH);
			Motor.ValorParam(dcUpd, "Frotis", Frotis);
			Motor.ValorParam(dcUpd, "Tetanico", Tetanico);
			Motor.ValorParam(dcUpd, "HepatitisB", HepatitisB);
			Motor.ValorParam(dcUpd, "HepatitisA", HepatitisA);
			Motor.ValorParam(dcUpd, "ConceptoMedico", ConceptoMedico);
			Motor.ValorParam(dcUpd, "Estrato", Estrato);
			Motor.ValorParam(dcUpd, "Soporte", Soporte);
			Motor.ValorParam(dcUpd, "Dominancia", oDominancia);
			Motor.ValorParam(dcUpd, "Antiguedad", oAntiguedad);
			Motor.ValorParam(dcUpd, "IMC", oIMC);
			// This method does not check the affected row count. Whether a key with no matching
			// row is reported as an error depends on Motor.EjecutarNoQuery.
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO", "CONDICIONESSALUD_TSS", "U", auditoria);
		}

		/// <summary>
		/// Loads the main row for one key into the CONDICIONESSALUD_TSS table of dsPrincipal, which
		/// callers then read through DataSource. Unlike the Cargar methods for the child tables,
		/// this read is also written to the audit trail.
		/// </summary>
		public void Seleccionar(decimal CodRegistro)
		{
			string auditoria = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("CONDICIONESSALUD_TSS", "S");
			// Only the key changes between calls. The text of dcSel was fixed in the constructor,
			// so nothing else needs resetting before the load.
			Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
			// CargarDatos runs daDatos, whose select command is dcSel with the key just set, and
			// names the target table. Whether earlier rows in that table are kept or cleared is
			// decided inside CargarDatos.
			Motor.CargarDatos(dsPrincipal, daDatos, "CONDICIONESSALUD_TSS");
			Motor.Auditoria.Pista("SO", "CONDICIONESSALUD_TSS", "S", auditoria);
		}

		/// <summary>
		/// Deletes the main row with the given key. The child tables are not touched here; their
		/// rows are removed separately through EliminarAntecedente, EliminarDiagnostico and
		/// EliminarRecomendacion.
		/// </summary>
		public void Borrar(decimal CodRegistro)
		{
			// Example: key 40 gives the audit text " CodRegistro=40", with the same leading space
			// as the other audit texts for the main table.
			string auditoria = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("CONDICIONESSALUD_TSS", "D");
			Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO", "CONDICIONESSALUD_TSS", "D", auditoria);
		}


    /// <summary>
    /// Builds a new command on cnBD that holds only filter conditions. Its text starts empty, and
    /// each non-empty argument appends a clause beginning with " AND ". The caller receives the
    /// command and owns it from then on. Example: CodEmpleado "" and CodSeccional "3" give " AND
    /// CODEMPRESA = " followed by one placeholder bound to "3". If both arguments are empty, the
    /// text stays empty.
    /// </summary>
    public System.Data.IDbCommand CargarFiltro( object CodEmpleado, object CodSeccional)
    {
       System.Data.IDbCommand dtbCommand = Motor.CrearCommand(cnBD);
       {
        // ToString is called on both arguments, so neither may be null; DBNull.Value gives "" and
        // skips its condition. The employee code goes to Motor.Sql.DividirParaLike together with
        // the column name CODEMPLEADO and this command, and the text it returns is appended as is.
        if (CodEmpleado.ToString() != "")
          dtbCommand.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEmpleado.ToString(), "CODEMPLEADO", dtbCommand);

        // The test compares text, so a value made only of spaces counts as non-empty. The
        // seccional value is passed as a string and compared against the CODEMPRESA column.
        if (CodSeccional.ToString() != "")
          dtbCommand.CommandText += " AND CODEMPRESA = " + Motor.CrearParam(dtbCommand, "CODEMPRESA", CodSeccional.ToString());

        return dtbCommand;  
      } 
    } 

    /// <summary>
    /// Returns the "Filtro" table of dsFiltro, which outside code must set. If dsFiltro is null,
    /// reading this property throws NullReferenceException. If the DataSet has no table with that
    /// name, the name indexer returns null.
    /// </summary>
    public System.Data.DataTable DataSourceFiltro
    {
		    get
		    {
                return dsFiltro.Tables["Filtro"];
            }
        }

    	/// <summary>
    	/// Returns the table that Seleccionar fills. If dsPrincipal has no table with that name,
    	/// the indexer returns null.
    	/// </summary>
    	public System.Data.DataTable DataSource
		{
			get
			{
				return dsPrincipal.Tables["CONDICIONESSALUD_TSS"];
			}
		}

    /// <summary>
    /// Loads the history rows for one condition code into dsPrincipal under the name
    /// CONDICIONESSALUDANTECEDENTE_TSS. The rows come from the database table
    /// CONDICIONSALUDANTECEDENTE_TSS, so the DataSet table name and the source table name differ.
    /// DataSourceAntecedente reads the DataSet name. This read writes no audit entry.
    /// </summary>
    public void CargarAntecedente(decimal oCodCondicion)
    {
      Motor.Seguridad.Permiso("CONDICIONESSALUDANTECEDENTE_TSS", "S");
      // CrearParam adds a parameter on each call, so the parameters left by the previous Cargar
      // method are removed first. The text is replaced because daDatosFecha always runs whatever
      // dcSelFechas holds.
      dcSelFechas.Parameters.Clear();
      // The only filter is CODCONDICION, so every history row for that condition comes back,
      // whatever its CODREGISTRO.
      dcSelFechas.CommandText = "SELECT CODREGISTRO, CODCONDICION, ANTECEDENTE from  CONDICIONSALUDANTECEDENTE_TSS t1  \r\n" +
                "                where CODCONDICION = " + Motor.CrearParam(dcSelFechas, "CODCONDICION", oCodCondicion);

      // Each Cargar method uses its own table name in dsPrincipal, so the results of all three can
      // be in the DataSet at the same time even though they share one adapter.
      Motor.CargarDatos(dsPrincipal, daDatosFecha, "CONDICIONESSALUDANTECEDENTE_TSS");
    }

    /// <summary>
    /// Returns the history rows loaded by CargarAntecedente, under the DataSet name used there.
    /// </summary>
    public System.Data.DataTable DataSourceAntecedente
    {
      get
      {
        return dsPrincipal.Tables["CONDICIONESSALUDANTECEDENTE_TSS"];
      }
    }

    /// <summary>
    /// Loads the diagnosis rows for one condition, with a LEFT JOIN to DIAGNOSTICOTIPO_TCL that
    /// matches CODCIE10 to CODDIAGNOSTICOTIPO. DIAGNOSTICOTIPO is returned under the alias
    /// DESCRIPCION. Because the join is a LEFT JOIN, a row whose code has no match is still
    /// returned, with DESCRIPCION null.
    /// </summary>
    public void CargarDiagnostico(decimal oCodCondicion)
    {
      Motor.Seguridad.Permiso("CONDICIONESSALUDDX_TSS", "S");
      dcSelFechas.Parameters.Clear();
      dcSelFechas.CommandText = "SELECT t1.CODREGISTRO, t1.CODCONDICION, t1.CODCIE10, t2.DIAGNOSTICOTIPO DESCRIPCION from  CONDICIONESSALUDDX_TSS t1 " + 
        " LEFT JOIN DIAGNOSTICOTIPO_TCL t2 ON (t1.CODCIE10 = t2.CODDIAGNOSTICOTIPO)\r\n" +
                "                where CODCONDICION = " + Motor.CrearParam(dcSelFechas, "CODCONDICION", oCodCondicion);

      // The result goes into its own table named CONDICIONESSALUDDX_TSS, which
      // DataSourceDiagnostico returns.
      Motor.CargarDatos(dsPrincipal, daDatosFecha, "CONDICIONESSALUDDX_TSS");
    }

    /// <summary>
    /// Returns the diagnosis rows, with their DESCRIPCION column, loaded by CargarDiagnostico.
    /// </summary>
    public System.Data.DataTable DataSourceDiagnostico
    {
      get
      {
        return dsPrincipal.Tables["CONDICIONESSALUDDX_TSS"];
      }
    }

    /// <summary>
    /// Loads the recommendation rows for one condition code into their own table in dsPrincipal,
    /// using the same shared command and adapter as the other two Cargar methods.
    /// </summary>
    public void CargarRecomendacion(decimal oCodCondicion)
    {
      Motor.Seguridad.Permiso("CONDICIONESSALUDRECO_TSS", "S");
      dcSelFechas.Parameters.Clear();
      dcSelFechas.CommandText = "SELECT CODREGISTRO, CODCONDICION, RECOMENDACION from  CONDICIONESSALUDRECO_TSS  t1  \r\n" +
                "                where CODCONDICION = " + Motor.CrearParam(dcSelFechas, "CODCONDICION", oCodCondicion);

      Motor.CargarDatos(dsPrincipal, daDatosFecha, "CONDICIONESSALUDRECO_TSS");
    }

    /// <summary>
    /// Returns the recommendation rows loaded by CargarRecomendacion.
    /// </summary>
    public System.Data.DataTable DataSourceRecomendacion
    {
      get
      {
        return dsPrincipal.Tables["CONDICIONESSALUDRECO_TSS"];
      }
    }

    /// <summary>
    /// Deletes history rows by CODREGISTRO, while the load methods filter by CODCONDICION. It
    /// therefore removes every history row of that record in one statement, whatever condition each
    /// row belongs to. Replacing a record's list takes this delete followed by one
    /// InsertarAntecedente call for each new row.
    /// </summary>
    public void EliminarAntecedente(object oCodRegistro)
    {
      Motor.Seguridad.Permiso("CONDICIONSALUDANTECEDENTE_TSS", "D");
      dcInsDatos.Parameters.Clear();
      // The shared command is cleared and rewritten here, as in the insert methods, so the text
      // and parameters of the previous statement are gone before this one runs.
      dcInsDatos.CommandText = "DELETE FROM CONDICIONSALUDANTECEDENTE_TSS WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);

      Motor.EjecutarNoQuery(dcInsDatos);
      // Built after the delete has run. Example: key 9 gives "CODREGISTRO=9".
      string auditoria = string.Format("CODREGISTRO={0}",
          oCodRegistro.ToString());
      Motor.Auditoria.Pista("SO", "CONDICIONSALUDANTECEDENTE_TSS", "D", auditoria);
    }

    /// <summary>
    /// Follows the same steps as EliminarAntecedente for the diagnosis table: all diagnosis rows of
    /// the record are removed together.
    /// </summary>
    public void EliminarDiagnostico(object oCodRegistro)
    {
      Motor.Seguridad.Permiso("CONDICIONESSALUDDX_TSS ", "D");
      dcInsDatos.Parameters.Clear();
      dcInsDatos.CommandText = "DELETE FROM CONDICIONESSALUDDX_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);

      Motor.EjecutarNoQuery(dcInsDatos);
      string auditoria = string.Format("CODREGISTRO={0}",
        oCodRegistro.ToString());
      Motor.Auditoria.Pista("SO", "CONDICIONESSALUDDX_TSS ", "D", auditoria);
    }

    /// <summary>
    /// Follows the same steps as EliminarAntecedente for the recommendation table: all
    /// recommendation rows of the record are removed together, and an audit entry with the key is
    /// written afterwards.
    /// </summary>
    public void EliminarRecomendacion(object oCodRegistro)
    {
      Motor.Seguridad.Permiso("CONDICIONESSALUDRECO_TSS ", "D");
      dcInsDatos.Parameters.Clear();
      dcInsDatos.CommandText = "DELETE FROM CONDICIONESSALUDRECO_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);

      Motor.EjecutarNoQuery(dcInsDatos);
      string auditoria = string.Format("CODREGISTRO={0}",
        oCodRegistro.ToString());
      Motor.Auditoria.Pista("SO", "CONDICIONESSALUDRECO_TSS ", "D", auditoria);
    }

  }
}
