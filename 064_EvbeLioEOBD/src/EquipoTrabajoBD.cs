/*
 * Reads and writes team links (EquipoTrabajo_MEO rows that tie an employee CODEMPLEADO to a boss
 * CODEMPLEADOPADRE, with ESTADO, CONFIRMADO, ESREEMPLAZANTE and FECHAFIN) and builds read-only
 * employee summaries. Every query goes through one lazily created context. The lookup methods
 * filter the link table and mostly return the first match in no set order. The wrapping methods
 * pass that row to Envolver, which pairs it with the employee or the boss record. Insertar takes
 * its key from a sequence before saving. Actualizar and ActualizarReemplazante load a row, change
 * it and save it through that same context. The informational region joins employee, linkage,
 * study, language, family and vacation tables into view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.EO.BD.Contexto;
using EvbeLio.EO.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Motor, handed to the base constructor, is used both to build the context and to draw
    /// sequence values.
    /// </summary>
    public class EquipoTrabajoBD : BaseBD
    {
        /// <summary>
        /// Holds the single context for the life of this instance, so every query and every
        /// SaveChanges share the same tracked entities.
        /// </summary>
        private BDContextoEquipoTrabajo _BDContexto { get; set; }

        private BDContextoEquipoTrabajo BDContexto
        {
            get
            {
                // Created on first use and reused afterwards. Actualizar depends on this: the row
                // it loads through Seleccionar must be tracked by the context whose SaveChanges it
                // then calls.
                _BDContexto = _BDContexto ?? new BDContextoEquipoTrabajo(this.Motor);
                return _BDContexto;
            }
        }

        public bool esHumanoEL = false;
        public EquipoTrabajoBD(Motor MotorBD, bool HumanoEL) : base(MotorBD)
        {
            esHumanoEL = HumanoEL;
        }
        /// <summary>
        /// By the code, the first argument is compared with the boss column (CODEMPLEADOPADRE) and
        /// CodEmpleadoJ with the subordinate column. Returns null when nothing matches.
        /// </summary>
        public EquipoTrabajo_MEO SoyJefe(decimal CodEmpleado,decimal CodEmpleadoJ,String Estado)
        {
            return BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADOPADRE == CodEmpleado && eq.CODEMPLEADO == CodEmpleadoJ && eq.ESTADO == Estado).FirstOrDefault();
        }
        /// <summary>
        /// Any link where CodEmpleado is the boss with that state and confirmation value. With
        /// several matches, which one is returned is not ordered.
        /// </summary>
        public EquipoTrabajo_MEO SoyJefe(decimal CodEmpleado, String Estado,string Confirmado)
        {
            return BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADOPADRE == CodEmpleado && eq.CONFIRMADO == Confirmado && eq.ESTADO == Estado).FirstOrDefault();
        }

        public EquipoTrabajo_MEO SoyJefeReemplazo(decimal CodEmpleado, String Estado, string Confirmado)
        {
            // Confirmado is a comma-separated list, trimmed item by item. For example, "S, P"
            // becomes ["S","P"], and the link's CONFIRMADO must equal one of them. A null
            // Confirmado throws on Split.
            var confirmados = Confirmado.Split(',').Select(c => c.Trim()).ToList();
            // Unlike SoyJefe, CodEmpleado is matched against CODEMPLEADO here, the employee
            // holding the replacement link (ESREEMPLAZANTE "S").
            return BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADO == CodEmpleado && eq.ESTADO == Estado  && confirmados.Contains(eq.CONFIRMADO) && eq.ESREEMPLAZANTE == "S").FirstOrDefault();
        }
        
        /// <summary>
        /// Same orientation as the three-argument SoyJefe: CodEmpleado is the boss and CodEmpleadoJ
        /// the subordinate, with the confirmation value added as a filter.
        /// </summary>
        public EquipoTrabajo_MEO SoyJefe(decimal CodEmpleado, decimal CodEmpleadoJ, String Estado, string Confirmado)
        {
            return BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADOPADRE == CodEmpleado && eq.CODEMPLEADO == CodEmpleadoJ && eq.ESTADO == Estado  && eq.CONFIRMADO == Confirmado).FirstOrDefault();
        }

        /// <summary>
        /// The employee's open link: active and without FECHAFIN. Actualizar,
        /// CargarEquipoTrabajoEmpleado and the wrapping methods build on it.
        /// </summary>
        public EquipoTrabajo_MEO Seleccionar(decimal CodEmpleado)
        {
            var Dato = BDContexto.EquipoTrabajo_MEO.Where(tv => tv.CODEMPLEADO == CodEmpleado && tv.FECHAFIN == null && tv.ESTADO == "A");
            return Dato.FirstOrDefault();
        }
        /// <summary>
        /// Unlike Seleccionar, this does not require FECHAFIN to be null; only the active state and
        /// the replacement flag count.
        /// </summary>
        public EquipoTrabajo_MEO SeleccionarEmpleadoReemplazo(decimal CodEmpleado)
        {
            var Dato = BDContexto.EquipoTrabajo_MEO.Where(tv => tv.CODEMPLEADO == CodEmpleado && tv.ESTADO == "A" && tv.ESREEMPLAZANTE == "S");
            return Dato.FirstOrDefault();
        }


        /// <summary>
        /// Here CodEmpleado is the subordinate and CodEmpleadoJ the boss, the reverse of SoyJefe's
        /// argument order.
        /// </summary>
        public EquipoTrabajo_MEO EstadoEmpleado(decimal CodEmpleado, decimal CodEmpleadoJ, String Estado)
        {
            return BDContexto.EquipoTrabajo_MEO.Where(A => A.CODEMPLEADO == CodEmpleado && A.CODEMPLEADOPADRE == CodEmpleadoJ && A.ESTADO == Estado).FirstOrDefault();
        }

        /// <summary>
        /// Returns the employee record or null. Envolver turns null into an empty record.
        /// </summary>
        public Empleado_MPP SeleccionarEmpleado(decimal CodEmpleado)
        {
            var Dato = BDContexto.Empleado_MPP.Where(tv => tv.CODEMPLEADO == CodEmpleado);
            return Dato.FirstOrDefault();
        }

        public bool Insertar(EquipoTrabajo_MEO Modelo)
        {
            try
            {
                // The key is drawn from the sequence before Add, overwriting any value the caller
                // set.
                Modelo.CODEQUIPOTRABAJO = (decimal)Motor.ValorSecuencia("EQUIPOTRABAJO_TEO");
                BDContexto.EquipoTrabajo_MEO.Add(Modelo);
                BDContexto.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                // Any failure, whether in the sequence call or in SaveChanges, reaches the caller
                // only as false. The exception itself is discarded.
                return false;
            }
        }

        /// <summary>
        /// Closes the employee's open link. It stamps FECHAFIN with the current time and copies
        /// only ESTADO and CONFIRMADO from Modelo. If there is no open active link, Seleccionar
        /// returns null and the next assignment throws NullReferenceException.
        /// </summary>
        public EquipoTrabajo_MEO Actualizar(EquipoTrabajo_MEO Modelo)
        {
            var  SeleccionarModelo = new EquipoTrabajo_MEO() ;
            SeleccionarModelo = Seleccionar(Modelo.CODEMPLEADO);
            // Once saved with a FECHAFIN, the row no longer satisfies Seleccionar, so a second
            // call for the same employee finds nothing.
            SeleccionarModelo.FECHAFIN = DateTime.Now;
            SeleccionarModelo.ESTADO = Modelo.ESTADO;
            SeleccionarModelo.CONFIRMADO = Modelo.CONFIRMADO;
            BDContexto.SaveChanges();


            return SeleccionarModelo;
        }

        /// <summary>
        /// Updates the active replacement link in place, copying only ESTADO and CONFIRMADO. It
        /// sets no FECHAFIN. If Modelo.ESTADO is not "A", the row drops out of
        /// SeleccionarEmpleadoReemplazo afterwards. It throws when no such link exists.
        /// </summary>
        public EquipoTrabajo_MEO ActualizarReemplazante(EquipoTrabajo_MEO Modelo)
        {
            var SeleccionarModelo = new EquipoTrabajo_MEO();
            SeleccionarModelo = SeleccionarEmpleadoReemplazo(Modelo.CODEMPLEADO);
            SeleccionarModelo.ESTADO = Modelo.ESTADO;
            SeleccionarModelo.CONFIRMADO = Modelo.CONFIRMADO;
            BDContexto.SaveChanges();
            return SeleccionarModelo;
        }

        /// <summary>
        /// Builds one composable query and adds each filter only when that field of Modelo is set:
        /// a code greater than 0, a non-blank state, or a date above DateTime.MinValue. For
        /// example, CODEMPLEADOPADRE 10 with ESTADO "a" asks for links under boss 10 with state "A"
        /// compared case-insensitively. All other fields are ignored. A null Modelo yields an empty
        /// list without running the query.
        /// </summary>
        public List<EquipoTrabajo_MEO> Filtrar(EquipoTrabajo_MEO Modelo)
        {
            var Dato = from m in BDContexto.EquipoTrabajo_MEO
                       select m;
            if (Modelo == null)
            {
                return new List<EquipoTrabajo_MEO>();
            }
            if (Modelo.CODEMPLEADO > 0)
            { Dato = Dato.Where(m => (m.CODEMPLEADO) == (Modelo.CODEMPLEADO)); }

            if (Modelo.CODEMPLEADOPADRE > 0)
            { Dato = Dato.Where(m => (m.CODEMPLEADOPADRE) == (Modelo.CODEMPLEADOPADRE)); }

            if (!(string.IsNullOrWhiteSpace(Modelo.ESTADO)))
            { Dato = Dato.Where(m => string.Compare(m.ESTADO, Modelo.ESTADO, true) == 0); }
            // A default date adds no filter. A set date must match exactly, including its time
            // part.
            if (Modelo.FECHAINICIAL > DateTime.MinValue)
            { Dato = Dato.Where(m => m.FECHAINICIAL == Modelo.FECHAINICIAL); }
            // The deferred query only runs against the database here.
            return Dato.ToList();
            

        }
        #region Equipo de trabajo del empleado
        /// <summary>
        /// Une el vinculo con el registro de empleado que se muestra: el empleado (Empleado = CODEMPLEADO) o su jefe
        /// (Empleado = CODEMPLEADOPADRE). Sin vinculo da null.
        /// </summary>
        private EquipoTrabajo_MEOE Envolver(EquipoTrabajo_MEO Vinculo, bool MostrarJefe)
        {
            if (Vinculo == null)
                return null;
            var Envuelto = new EquipoTrabajo_MEOE();
            Envuelto.EquipoTrabajo = Vinculo;
            // MostrarJefe chooses which side's record is attached. A missing employee becomes an
            // empty Empleado_MPP, so Empleado is never null on a returned wrapper.
            Envuelto.Empleado = SeleccionarEmpleado(MostrarJefe ? Vinculo.CODEMPLEADOPADRE : Vinculo.CODEMPLEADO) ?? new Empleado_MPP();
            return Envuelto;
        }

        /// <summary>
        /// El vinculo abierto y activo del empleado con su jefe, y su reemplazo cuando lo tiene.
        /// </summary>
        public EquipoTrabajo_MEOE CargarEquipoTrabajoEmpleado(decimal CodEmpleado)
        {
            // Returns null when the employee has no open active link. Only then is the replacement
            // lookup skipped.
            var Envuelto = Envolver(Seleccionar(CodEmpleado), false);
            if (Envuelto != null)
                Envuelto.EquipoReemplazo = SeleccionarEmpleadoReemplazo(CodEmpleado) ?? new EquipoTrabajo_MEO();
            return Envuelto;
        }

        /// <summary>
        /// El vinculo activo en que el empleado es reemplazante.
        /// </summary>
        public EquipoTrabajo_MEOE CargarEquipoReemplazoEmpleado(decimal CodEmpleado)
        {
            var Vinculo = SeleccionarEmpleadoReemplazo(CodEmpleado);
            // The same replacement row fills both EquipoTrabajo and EquipoReemplazo.
            var Envuelto = Envolver(Vinculo, false);
            if (Envuelto != null)
                Envuelto.EquipoReemplazo = Vinculo;
            return Envuelto;
        }

        /// <summary>
        /// Las personas a cargo del jefe (vinculos abiertos con ese ESTADO), cada una con su registro de empleado.
        /// </summary>
        public List<EquipoTrabajo_MEOE> CargarEquipoTrabajoPadre(decimal CodEmpleadoJ, string Estado = "A")
        {
            // The first ToList runs the filtered, ordered query. Envolver then runs in memory,
            // issuing one employee query per subordinate.
            return BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADOPADRE == CodEmpleadoJ && eq.ESTADO == Estado && eq.FECHAFIN == null)
                .OrderBy(eq => eq.CODEMPLEADO).ToList()
                .Select(eq => Envolver(eq, false)).ToList();
        }

        /// <summary>
        /// El vinculo del empleado con ese jefe (el mas reciente, o el de CodEquipoTrabajo), con el registro del jefe.
        /// </summary>
        public EquipoTrabajo_MEOE SeleccionarJefe(decimal CodEmpleado, decimal CodEmpleadoJ, decimal? CodEquipoTrabajo = null)
        {
            // Any state, open or closed. The link's own key can narrow the result to one row.
            var Dato = BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADO == CodEmpleado && eq.CODEMPLEADOPADRE == CodEmpleadoJ);
            if (CodEquipoTrabajo != null)
                Dato = Dato.Where(eq => eq.CODEQUIPOTRABAJO == CodEquipoTrabajo.Value);
            // Without CodEquipoTrabajo, the row with the highest CODEQUIPOTRABAJO wins. The
            // attached record is the boss's.
            return Envolver(Dato.OrderByDescending(eq => eq.CODEQUIPOTRABAJO).FirstOrDefault(), true);
        }

        /// <summary>
        /// El jefe al que el empleado reemplaza (su vinculo activo de reemplazante), con el registro del jefe.
        /// </summary>
        public EquipoTrabajo_MEOE SeleccionarjefeReemplazo(decimal CodEmpleado)
        {
            // Same row as SeleccionarEmpleadoReemplazo, but wrapped with the boss side's record.
            return Envolver(SeleccionarEmpleadoReemplazo(CodEmpleado), true);
        }

        /// <summary>
        /// Quien reemplaza al jefe CodEmpleado (vinculo activo de reemplazante a su cargo), con su registro de empleado.
        /// </summary>
        public EquipoTrabajo_MEOE SeleccionarReemplazo(decimal CodEmpleado)
        {
            // Here CodEmpleado is the boss. The attached record is the subordinate who holds the
            // replacement flag.
            return Envolver(BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADOPADRE == CodEmpleado && eq.ESTADO == "A" && eq.ESREEMPLAZANTE == "S").FirstOrDefault(), false);
        }

        /// <summary>
        /// Los vinculos del empleado con ese ESTADO, del mas reciente al mas antiguo.
        /// </summary>
        public List<EquipoTrabajo_MEOE> BuscarLista(decimal CodEmpleado, string Estado)
        {
            // Rows are materialized first, then wrapped one by one. Each wrap issues its own
            // employee query.
            return BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADO == CodEmpleado && eq.ESTADO == Estado)
                .OrderByDescending(eq => eq.CODEQUIPOTRABAJO).ToList()
                .Select(eq => Envolver(eq, false)).ToList();
        }

        /// <summary>
        /// Same filter and order as BuscarLista, keeping only the first row, the one with the
        /// highest CODEQUIPOTRABAJO.
        /// </summary>
        public EquipoTrabajo_MEOE Buscar(decimal CodEmpleado, string Estado)
        {
            return Envolver(BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADO == CodEmpleado && eq.ESTADO == Estado).OrderByDescending(eq => eq.CODEQUIPOTRABAJO).FirstOrDefault(), false);
        }

        /// <summary>
        /// Delegates to EstadoEmpleado, so CodEmpleado is the subordinate and CodEmpleadoJ the
        /// boss.
        /// </summary>
        public EquipoTrabajo_MEOE Buscar(decimal CodEmpleado, decimal CodEmpleadoJ, string Estado)
        {
            return Envolver(EstadoEmpleado(CodEmpleado, CodEmpleadoJ, Estado), false);
        }

        /// <summary>
        /// Ignores the boss. With several links in that state, which one is returned is not
        /// ordered.
        /// </summary>
        public EquipoTrabajo_MEO EstadoEmpleado(decimal CodEmpleado, String Estado)
        {
            return BDContexto.EquipoTrabajo_MEO.Where(A => A.CODEMPLEADO == CodEmpleado && A.ESTADO == Estado).FirstOrDefault();
        }

        /// <summary>
        /// Un vinculo con ese ESTADO en que CodEmpleadoJ es el jefe.
        /// </summary>
        public EquipoTrabajo_MEOE EstadoEmpleadoJefe(decimal CodEmpleadoJ, String Estado)
        {
            // Wrapped with MostrarJefe true, so Empleado is the record of CodEmpleadoJ itself, not
            // of a subordinate.
            return Envolver(BDContexto.EquipoTrabajo_MEO.Where(A => A.CODEMPLEADOPADRE == CodEmpleadoJ && A.ESTADO == Estado).FirstOrDefault(), true);
        }
        #endregion

        #region Informacion del empleado
        /// <summary>
        /// Datos basicos del empleado y de su vinculacion sin retiro mas reciente (cargo y basico de su detalle vigente,
        /// TIPOREG 2). Empleado inexistente da null.
        /// </summary>
        public InformacionBasicaVM ObtenerInformacionBasica(decimal CodEmpleado)
        {
            var Empleado = SeleccionarEmpleado(CodEmpleado);
            if (Empleado == null)
                return null;
            // Blank name parts are skipped before joining. For example, NOMBRE1 "X", NOMBRE2 null,
            // APELLIDO1 "Y", APELLIDO2 "" gives "X Y". Document type and city are separate lookups
            // that stay null when their code is unmatched.
            var Informacion = new InformacionBasicaVM
            {
                CodEmpleado = Empleado.CODEMPLEADO,
                Nombres = string.Join(" ", new[] { Empleado.NOMBRE1, Empleado.NOMBRE2, Empleado.APELLIDO1, Empleado.APELLIDO2 }.Where(n => !string.IsNullOrWhiteSpace(n))),
                Documento = Empleado.NUMDOCUMENTO,
                TipoDocumento = BDContexto.TipoDocumentoNom_MPP.Where(td => td.CODTIPODOCUMENTO == Empleado.CODTIPODOCUMENTO).Select(td => td.TIPODOCUMENTO).FirstOrDefault(),
                FechaNacimiento = Empleado.FECHANACIMIENTO,
                Telefono = Empleado.TELEFONO,
                Movil = Empleado.MOVIL,
                Direccion = Empleado.DIRECCION,
                CiudadResidencia = BDContexto.Ciudad_MTH.Where(c => c.CODCIUDAD == Empleado.CODCIUDADRESIDENCIA).Select(c => c.CIUDAD).FirstOrDefault()
            };
            // The highest NUMVINCULACION among linkages with no RETIROFECHA. With none, the
            // linkage, salary and position fields keep their defaults.
            var Vinculacion = BDContexto.Vinculacion_MPP.Where(v => v.CODEMPLEADO == CodEmpleado && v.RETIROFECHA == null).OrderByDescending(v => v.NUMVINCULACION).FirstOrDefault();
            if (Vinculacion != null)
            {
                Informacion.NumVinculacion = Vinculacion.NUMVINCULACION;
                Informacion.FechaIngresoEmpresa = Vinculacion.FECHAINGRESOEMPRESA;
                // Among this linkage's TIPOREG 2 detail rows, the one with the highest
                // VINCULACIONDET supplies salary and position.
                var Detalle = BDContexto.VinculacionDet_MPP.Where(vd => vd.NUMVINCULACION == Vinculacion.NUMVINCULACION && vd.TIPOREG == 2).OrderByDescending(vd => vd.VINCULACIONDET).FirstOrDefault();
                if (Detalle != null)
                {
                    Informacion.Basico = Detalle.BASICO;
                    Informacion.Cargo = BDContexto.CargoEmpresa_MPP.Where(ce => ce.CODCARGOEMPRESA == Detalle.CODCARGOEMPRESA).Select(ce => ce.CARGOEMPRESA).FirstOrDefault();
                }
            }
            return Informacion;
        }

        /// <summary>
        /// Estudios del empleado con su modalidad, nivel e institucion (la del maestro, o la escrita en el estudio).
        /// </summary>
        public List<InformacionAcademicaVM> ObtenerInformacionAcademica(decimal CodEmpleado)
        {
            // Left joins, via into and DefaultIfEmpty, keep a study even when its modality, level
            // or institution code has no match; those fields then come back null. The cast to
            // decimal? gives both sides of the level join the same key type.
            return (from A in BDContexto.Academica_MPP
                    join M in BDContexto.ModalidadAcademica_MPP on A.CODMODALIDADACADEMICA equals M.CODMODALIDADACADEMICA into Modalidades
                    from M in Modalidades.DefaultIfEmpty()
                    join N in BDContexto.NivelEducacion_MPP on A.CODNIVELEDUCACION equals (decimal?)N.CODNIVELEDUCACION into Niveles
                    from N in Niveles.DefaultIfEmpty()
                    join I in BDContexto.Institucion_MH on A.CODINSTITUCION equals I.CODINSTITUCION into Instituciones
                    from I in Instituciones.DefaultIfEmpty()
                    where A.CODEMPLEADO == CodEmpleado
                    select new InformacionAcademicaVM
                    {
                        // Falls back to the institution text stored on the study when the
                        // institution master has no matching row.
                        Modalidad = M.MODALIDADACADEMICA,
                        NivelEducacion = N.NIVELEDUCACION,
                        Programa = A.PROGRAMA,
                        Institucion = I.INSTITUCION ?? A.INSTITUCION
                    }).ToList();
        }

        /// <summary>
        /// Idiomas del empleado por destreza; el nivel es el de IdiomaNivel cuyo rango de porcentaje contiene el del empleado.
        /// </summary>
        public List<InformacionIdiomasVM> ObtenerInformacionIdiomas(decimal CodEmpleado)
        {
            // Inner joins drop any language row whose language or skill code is unmatched.
            return (from IE in BDContexto.IdiomaEmpleado_MPP
                    join I in BDContexto.Idioma_MPP on IE.CODIDIOMA equals I.CODIDIOMA
                    join D in BDContexto.IdiomaDestreza_MPP on IE.CODIDIOMADESTREZA equals D.CODIDIOMADESTREZA
                    where IE.CODEMPLEADO == CodEmpleado
                    select new InformacionIdiomasVM
                    {
                        Idioma = I.IDIOMA,
                        Destreza = D.IDIOMADESTREZA,
                        Porcentaje = IE.PORCENTAJE,
                        Nivel = BDContexto.IdiomaNivel_MPP.Where(N => IE.PORCENTAJE >= N.PORCINFERIOR && IE.PORCENTAJE <= N.PORCSUPERIOR).Select(N => N.IDIOMANIVEL).FirstOrDefault()
                    }).ToList();
        }

        public List<InformacionFamiliarVM> ObtenerInformacionFamiliar(decimal CodEmpleado)
        {
            // Left joins keep relatives with unmatched relationship, document type or city. The
            // names are joined only after ToList, so string.Join runs in memory.
            return (from F in BDContexto.Familiar_MPP
                    join P in BDContexto.Parentesco_MPP on F.CODPARENTESCO equals P.CODPARENTESCO into Parentescos
                    from P in Parentescos.DefaultIfEmpty()
                    join TD in BDContexto.TipoDocumentoNom_MPP on F.CODTIPODOCUMENTO equals TD.CODTIPODOCUMENTO into Tipos
                    from TD in Tipos.DefaultIfEmpty()
                    join C in BDContexto.Ciudad_MTH on F.CODCIUDADRESIDENCIA equals C.CODCIUDAD into Ciudades
                    from C in Ciudades.DefaultIfEmpty()
                    where F.CODEMPLEADO == CodEmpleado
                    select new { F, P.PARENTESCO, TD.TIPODOCUMENTO, C.CIUDAD }).ToList()
                    .Select(R => new InformacionFamiliarVM
                    {
                        Nombre = string.Join(" ", new[] { R.F.NOMBRE1, R.F.NOMBRE2, R.F.APELLIDO1, R.F.APELLIDO2 }.Where(n => !string.IsNullOrWhiteSpace(n))),
                        Parentesco = R.PARENTESCO,
                        TipoDocumento = R.TIPODOCUMENTO,
                        NumDoc = R.F.NUMDOC,
                        CiudadResidencia = R.CIUDAD,
                        Email = R.F.EMAIL
                    }).ToList();
        }

        /// <summary>
        /// Por cada vinculacion del empleado: periodos disfrutados (VacacionesTomadasDet), pendientes (derechos sin
        /// disfrute) y aplazados (VacacionesAplazadasDet).
        /// </summary>
        public List<InformacionVacacionesVM> ObtenerInformacionVacaciones(decimal CodEmpleado)
        {
            var Lista = new List<InformacionVacacionesVM>();
            // One entry per linkage, newest number first. Each linkage costs three more queries.
            foreach (decimal NumVinculacion in BDContexto.Vinculacion_MPP.Where(v => v.CODEMPLEADO == CodEmpleado).OrderByDescending(v => v.NUMVINCULACION).Select(v => v.NUMVINCULACION).ToList())
            {
                var Informacion = new InformacionVacacionesVM { NumVinculacion = NumVinculacion };
                var Derechos = BDContexto.VacacionesDerecho_MCL.Where(d => d.NUMVINCULACION == NumVinculacion).OrderBy(d => d.PERIODO).ToList();
                var Tomadas = BDContexto.VacacionesTomadasDet_MCL.Where(t => t.NUMVINCULACION == NumVinculacion).OrderBy(t => t.PERIODO).ToList();
                foreach (var Tomada in Tomadas)
                {
                    // Each taken record is paired with the right for its period. Without one, the
                    // right's dates are null and DiasDerecho is 0. The (int) casts drop any
                    // decimal part of the days.
                    var Derecho = Derechos.FirstOrDefault(d => d.PERIODO == Tomada.PERIODO);
                    Informacion.Disfrutadas.Add(new VacacionesDetalleVM
                    {
                        Periodo = Tomada.PERIODO.ToString(),
                        FechaIni = Derecho?.FECHAINI,
                        FechaFin = Derecho?.FECHAFIN,
                        DiasDerecho = Derecho != null ? (int)Derecho.DIAS : 0,
                        Dias = (int)Tomada.DIAS,
                        FechaIniDisfrute = Tomada.FECHAINI,
                        FechaFinDisfrute = Tomada.FECHAFIN
                    });
                }
                // A period counts as pending only when no taken record exists for it at all. A
                // right of 15 days with 5 days taken appears only under Disfrutadas.
                foreach (var Derecho in Derechos.Where(d => !Tomadas.Any(t => t.PERIODO == d.PERIODO)))
                    Informacion.Pendientes.Add(new VacacionesDetalleVM { Periodo = Derecho.PERIODO.ToString(), FechaIni = Derecho.FECHAINI, FechaFin = Derecho.FECHAFIN, DiasDerecho = (int)Derecho.DIAS });
                // Postponed periods are listed as stored, without being matched against rights or
                // taken records.
                foreach (var Aplazada in BDContexto.VacacionesAplazadasDet_MCL.Where(a => a.NUMVINCULACION == NumVinculacion).OrderBy(a => a.PERIODO).ToList())
                    Informacion.Aplazadas.Add(new VacacionesDetalleVM { Periodo = Aplazada.PERIODO.ToString(), FechaIni = Aplazada.FECHAINI, FechaFin = Aplazada.FECHAFIN, Dias = (int)Aplazada.DIAS });
                Lista.Add(Informacion);
            }
            return Lista;
        }
        #endregion

        #region Validacion de Retiro
        /// <summary>
        /// Returns the employee's open active link, or null when there is none.
        /// </summary>
        public EquipoTrabajo_MEO ValidarIngresar(decimal CodEmpleado)
        {
            return BDContexto.EquipoTrabajo_MEO
                .Where(tv => tv.CODEMPLEADO == CodEmpleado && tv.ESTADO == "A" && tv.FECHAFIN == null)
                .OrderByDescending(tv => tv.FECHAFIN)
                .FirstOrDefault();
        }

        public VinculacionDet_MPP ValidarVinculacion(decimal CodEmpleado)
        {
            // Any TIPOREG 2 detail row of the employee, across all linkages, in no set order.
            return BDContexto.VinculacionDet_MPP.Where(vd => vd.CODEMPLEADO == CodEmpleado && vd.TIPOREG == 2).FirstOrDefault();
        }

        public Empleado_MPP ValidarEmpleadoActivo(decimal CodEmpleado)
        {
            // Returns null both for an unknown employee and for one whose ACTIVO is not "S".
            return BDContexto.Empleado_MPP.Where(A => A.CODEMPLEADO == CodEmpleado && A.ACTIVO == "S").FirstOrDefault();
        }
        #endregion
    }
}
