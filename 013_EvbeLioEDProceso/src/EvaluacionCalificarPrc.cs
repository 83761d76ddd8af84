/*
 * Scores a manager's evaluation in two parts. The first part is the managerial commitments, which
 * only the assigned evaluator (role 1) scores per semester against the targets set when the
 * commitments were agreed. The second part is the common commitments, which the evaluator, peers
 * (role 3) and subordinates (role 2) score through conduct ratings from 1 to 5. Each edit method
 * validates the view model first. It then inserts or updates the per-rater score row, plus the
 * attribute aggregate and conduct rows for common commitments. Next it recomputes the rater's
 * running total on the employee-role record. Finally it sets the manager state to complete or
 * incomplete from the two percentage checks. The load methods build view models from the same rows
 * and fill blank scores with values from a previous evaluator.
 */
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.ED.Proceso
{
  public class EvaluacionCalificarPrc : EVROLIN.HG.Proceso.BasePrc
  {
    /// <summary>
    /// Data access for score rows, conduct rows, attribute loads and previous scores. It is
    /// disposed and nulled in Dispose.
    /// </summary>
    private EvaluacionCalificarBD _evaluacionCalificarBD;
    /// <summary>
    /// Supplies the per-attribute aggregate rows (EvaCalAtributo), the activities and the
    /// attribute-type lookup used by the common-commitment paths.
    /// </summary>
    private EvaluacionConcertarPrc _evaluacionConcertarPrc;
    /// <summary>
    /// Supplies the employee-role records (evaluator and other raters) that hold the running totals
    /// CALIFICACION1 and CALIFICACION2. It also provides the attribute-type codes, the
    /// additional-percentage attribute code and the state updates.
    /// </summary>
    private EvaluacionEmpleado3Prc _evaluacionEmpleado3Prc;
    /// <summary>
    /// Loads attribute catalogs by type, whose row counts act as denominators in averages and
    /// percentages, and resolves attribute names for pending lists.
    /// </summary>
    private ClasesGeneralesPrc _clasesGeneralesPrc;

    /// <summary>
    /// Holds the flag given to the second constructor; the first constructor stores false.
    /// </summary>
    private Boolean _esHumanoEL;

    /// <summary>
    /// Builds every collaborator on the same Motor, passing false where a flag is accepted.
    /// EvaluacionEmpleado3Prc is built here with Motor alone.
    /// </summary>
    public EvaluacionCalificarPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
    {
      _evaluacionCalificarBD = new EvaluacionCalificarBD(Motor, false);
      _evaluacionConcertarPrc = new EvaluacionConcertarPrc(Motor, false);
      _evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor);
      _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

      _esHumanoEL = false;
    }

    /// <summary>
    /// Same as the other constructor, but forwards esHumanoEL to the three collaborators that
    /// accept it. ClasesGeneralesPrc still gets only Motor.
    /// </summary>
    public EvaluacionCalificarPrc(EVROLIN.HG.BD.Motor MotorBD, Boolean esHumanoEL)
      : base(MotorBD)
    {
      _evaluacionCalificarBD = new EvaluacionCalificarBD(Motor, esHumanoEL);
      _evaluacionConcertarPrc = new EvaluacionConcertarPrc(Motor, esHumanoEL);
      _evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor, esHumanoEL);
      _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

      _esHumanoEL = esHumanoEL;
    }

    /// <summary>
    /// The three collaborators are disposed only when disposing is true. The fields are nulled in
    /// both cases, so no method of this instance can be used afterwards.
    /// </summary>
    protected override void Dispose(Boolean disposing)
    {
      if (disposing)
      {
        _evaluacionCalificarBD.Dispose();
        _evaluacionConcertarPrc.Dispose();
        _evaluacionEmpleado3Prc.Dispose();
      }
      _evaluacionCalificarBD = null;
      _evaluacionConcertarPrc = null;
      _evaluacionEmpleado3Prc = null;
      base.Dispose(disposing);
    }

    #region Calificación

    #region EvaCalEmpleadoRol_MED y EvaCalEmpRolConducta_MED

    public EvaCalEmpleadoRol_MED SeleccionarEvaCalEmpleadoRol(Decimal codEvaCalEmpleadoRol)
    {
      return _evaluacionCalificarBD.SeleccionarEvaCalEmpleadoRol(codEvaCalEmpleadoRol);
    }

    public List<EvaCalEmpleadoRol_MED> SeleccionarEvaCalEmpleadoRolLista(Decimal codEvaluacionEmpleadoRol)
    {
      return _evaluacionCalificarBD.SeleccionarEvaCalEmpleadoRolLista(codEvaluacionEmpleadoRol);
    }

    public EvaCalEmpleadoRol_MED SeleccionarEvaCalEmpleadoRol(Decimal codEvaluacionEmpleadoRol, Decimal codAtributo)
    {
      return _evaluacionCalificarBD.SeleccionarEvaCalEmpleadoRol(codEvaluacionEmpleadoRol, codAtributo);
    }

    /// <summary>
    /// activo becomes 1 or 0 through Convert.ToInt32, so the default true asks the data layer for
    /// active rows. The result spans every rater of the evaluation, employee and sequence.
    /// </summary>
    public List<EvaCalEmpleadoRol_MED> SeleccionarEvaCalEmpleadoRol(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Boolean activo = true)
    {
      return _evaluacionCalificarBD.SeleccionarEvaCalEmpleadoRol(codEvaluacion, codEmpleado, secuencia, Convert.ToInt32(activo));
    }

    /// <summary>
    /// Same as the previous overload but narrowed to one rater role. EditarCompromisosComunes calls
    /// it with 1, 3 and 2 to get the evaluator, peer and subordinate rows.
    /// </summary>
    public List<EvaCalEmpleadoRol_MED> SeleccionarEvaCalEmpleadoRol(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codEvaluacionRol, Boolean activo = true)
    {
      return _evaluacionCalificarBD.SeleccionarEvaCalEmpleadoRol(codEvaluacion, codEmpleado, secuencia, codEvaluacionRol, Convert.ToInt32(activo));
    }

    public EvaCalEmpRolConducta_MED SeleccionarEvaCalEmpRolConducta(Decimal codEvaCalEmpRolConducta)
    {
      return _evaluacionCalificarBD.SeleccionarEvaCalEmpRolConducta(codEvaCalEmpRolConducta);
    }

    public List<EvaCalEmpRolConducta_MED> SeleccionarEvaCalEmpRolConductaLista(Decimal codEvaCalEmpleadoRol)
    {
      return _evaluacionCalificarBD.SeleccionarEvaCalEmpRolConductaLista(codEvaCalEmpleadoRol);
    }

    /// <summary>
    /// The new key is the value returned by ObtenerCodEvaCalEmpleadoRol plus one; if it returns 41,
    /// the row is stored with 42. The built model is returned so callers can use its key.
    /// EditarCompromisosComunes needs that key to link the new conduct rows.
    /// </summary>
    public EvaCalEmpleadoRol_MED InsertarEvaCalEmpleadoRol(Decimal codEvaluacionEmpleadoRol, Decimal codAtributo, Decimal? calificacion1, Decimal? calificacion2, Decimal? calificacion3)
    {
      var modelo = new EvaCalEmpleadoRol_MED()
      {
        CODEVACALEMPLEADOROL = _evaluacionCalificarBD.ObtenerCodEvaCalEmpleadoRol() + 1,
        CODEVALUACIONEMPLEADOROL = codEvaluacionEmpleadoRol,
        CODATRIBUTO = codAtributo,
        CALIFICACION1 = calificacion1,
        CALIFICACION2 = calificacion2,
        CALIFICACION3 = calificacion3
      };
      _evaluacionCalificarBD.InsertarEvaCalEmpleadoRol(modelo);
      return modelo;
    }

    public void InsertarEvaCalEmpRolConducta(EvaCalEmpRolConducta_MED evaCalEmpRolConducta)
    {
      // The passed object is changed in place: it receives the next key, which is the current
      // value plus one, before the insert.
      evaCalEmpRolConducta.CODEVACALEMPROLCONDUCTA = _evaluacionCalificarBD.ObtenerCodEvaCalEmpRolConducta() + 1;
      _evaluacionCalificarBD.InsertarEvaCalEmpRolConducta(evaCalEmpRolConducta);
    }

    public void ActualizarEvaCalEmpleadoRol(EvaCalEmpleadoRol_MED evaCalEmpleadoRol)
    {
      _evaluacionCalificarBD.ActualizarEvaCalEmpleadoRol(evaCalEmpleadoRol);
    }

    public void ActualizarEvaCalEmpRolConducta(EvaCalEmpRolConducta_MED evaCalEmpRolConducta)
    {
      _evaluacionCalificarBD.ActualizarEvaCalEmpRolConducta(evaCalEmpRolConducta);
    }

    public void EliminarEvaCalEmpleadoRol(EvaCalEmpleadoRol_MED evaCalEmpleadoRol)
    {
      _evaluacionCalificarBD.EliminarEvaCalEmpleadoRol(evaCalEmpleadoRol);
    }

    /// <summary>
    /// Takes the whole list of conduct rows of one rater row. EliminarCompromisoComun calls it
    /// before deleting that parent row.
    /// </summary>
    public void EliminarEvaCalEmpRolConducta(List<EvaCalEmpRolConducta_MED> evaCalEmpRolConductaLista)
    {
      _evaluacionCalificarBD.EliminarEvaCalEmpRolConducta(evaCalEmpRolConductaLista);
    }
    /// <summary>
    /// Removes a managerial commitment score for the evaluator. The row's CALIFICACION3 is
    /// subtracted from the evaluator's CALIFICACION1 total; with a total of 70 and a row value of
    /// 15, the total becomes 55. Both are nullable, so a null on either side leaves the total null.
    /// The row is read before it is deleted because its value is needed. The manager state then
    /// goes back to the incomplete-managerial state.
    /// </summary>
    public void EliminarCompromisoGerencial(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codEvaluacionEmpleadoRol, Decimal codAtributo)
    {
      var evaCalEmpleadoRol = SeleccionarEvaCalEmpleadoRol(codEvaluacionEmpleadoRol, codAtributo);
      var evaluador = _evaluacionEmpleado3Prc.SeleccionarEvaluador(codEvaluacion, codEmpleado, secuencia);
      evaluador.CALIFICACION1 = evaluador.CALIFICACION1 - evaCalEmpleadoRol.CALIFICACION3;

      EliminarEvaCalEmpleadoRol(evaCalEmpleadoRol);
      _evaluacionEmpleado3Prc.ActualizarEmpleadoRol(evaluador);
      _evaluacionEmpleado3Prc.ActualizarGerenteEstado(codEvaluacion, codEmpleado, secuencia, EvaluacionEstadoGerentes.COMPLETA_GERENCIALES_INCOMPLETO);
    }
    /// <summary>
    /// Removes one rater's common-commitment score for an attribute and rebuilds the dependent
    /// totals. Everything needed is read before any delete: the rater row, the attribute aggregate,
    /// the conducts and the evaluator record. The conducts are deleted before their parent rater
    /// row.
    /// </summary>
    public void EliminarCompromisoComun(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codEvaluacionEmpleadoRol, Decimal codAtributo)
    {
      var evaCalEmpleadoRol = SeleccionarEvaCalEmpleadoRol(codEvaluacionEmpleadoRol, codAtributo);
      var evaCalAtributoLista = _evaluacionConcertarPrc.SeleccionarEvaCalAtributo(codEvaluacion, codEmpleado, secuencia, codAtributo, false);
      var evaCalEmpRolConductaLista = SeleccionarEvaCalEmpRolConductaLista(evaCalEmpleadoRol.CODEVACALEMPLEADOROL);
      var evaluador = _evaluacionEmpleado3Prc.SeleccionarEvaluador(codEvaluacion, codEmpleado, secuencia);

      EliminarEvaCalEmpRolConducta(evaCalEmpRolConductaLista);
      EliminarEvaCalEmpleadoRol(evaCalEmpleadoRol);
      // Looks for other raters' rows on the same attribute. The query runs after the delete, and
      // it also excludes this rater's own employee-role row.
      var evaluacionEmpleadoRolListaComunes = SeleccionarEvaCalEmpleadoRol(codEvaluacion, codEmpleado, secuencia).Where(x => x.CODATRIBUTO == codAtributo && x.CODEVALUACIONEMPLEADOROL != codEvaluacionEmpleadoRol).ToList();
      // When no other rater scored this attribute, the aggregate row is deleted. Otherwise this
      // rater's CALIFICACION2 contribution is subtracted from it. For example, an aggregate of 6.5
      // minus 2.0 leaves 4.5.
      if (evaluacionEmpleadoRolListaComunes.EstaVacia())
        _evaluacionConcertarPrc.EliminarEvaCalAtributo(evaCalAtributoLista);
      else
      {
        evaCalAtributoLista.CALIFICACION1 = evaCalAtributoLista.CALIFICACION1 - evaCalEmpleadoRol.CALIFICACION2;
        _evaluacionConcertarPrc.ActualizarEvaCalAtributo(evaCalAtributoLista);
      }

      // The evaluator's common-commitment average is recomputed. It uses the evaluator's role and
      // employee-role codes taken from SeleccionarEvaluador.
      var evaluacionGerenteAtributoLista = CargarEvaluacionGerenteAtributosComunes(codEvaluacion, codEmpleado, secuencia, evaluador.CODEVALUACIONROL, evaluador.CODEMPLEADOROL);
      var atributoLista = _clasesGeneralesPrc.CargarListaAtributo(_evaluacionEmpleado3Prc.CodAtributoTipoCompromisosComunes, false, false);
      var atributoListaDS = DataSourceAStringList(atributoLista.DataSource);

      // The removed attribute is excluded, and the rest are averaged over the full catalog count.
      // For example, with 4 catalog attributes and remaining values 3.2, 4.1 and 2.0, the sum 9.3
      // divided by 4 gives 2.325, which rounds to 2.3. An empty catalog makes the decimal division
      // throw DivideByZeroException.
      var totalEvaluador = evaluacionGerenteAtributoLista.Where(x => x.CodAtributo != codAtributo).Sum(x => x.Calificacion2.GetValueOrDefault());
      totalEvaluador = Decimal.Round(totalEvaluador / atributoListaDS.Count, 1, MidpointRounding.AwayFromZero);
      evaluador.CALIFICACION2 = totalEvaluador;
      _evaluacionEmpleado3Prc.ActualizarEmpleadoRol(evaluador);
      _evaluacionEmpleado3Prc.ActualizarGerenteEstado(codEvaluacion, codEmpleado, secuencia, EvaluacionEstadoGerentes.COMPLETA_GERENCIALES_INCOMPLETO);
    }

    /// <summary>
    /// Builds the managerial summary for the current user, whose certificate user is read as a
    /// decimal. It loads role 1 rows for that user. An empty result, or a first row whose
    /// CodEmpleadoRol differs from the user, ends with an ApplicationException.
    /// </summary>
    public CompromisosGerencialesViewModel CargarCompromisosGerenciales(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
    {
      var compromisosGerencialesViewModel = new CompromisosGerencialesViewModel();
      compromisosGerencialesViewModel.EvaluacionGerenteAtributo = new EvaluacionGerenteAtributo() { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia };
      compromisosGerencialesViewModel.CodEvaluadorActual = Convert.ToDecimal(Motor.Certificado.Usuario);
      var evaluacionGerenteAtributoLista = CargarEvaluacionGerenteAtributosGerenciales(codEvaluacion, codEmpleado, secuencia, 1, compromisosGerencialesViewModel.CodEvaluadorActual).ToList();
      if (evaluacionGerenteAtributoLista.EstaVacia())
        throw new ApplicationException("No tiene compromisos concertados");
      var evaluacionGerenteAtributo = evaluacionGerenteAtributoLista.FirstOrDefault();
      if (compromisosGerencialesViewModel.CodEvaluadorActual != evaluacionGerenteAtributo.CodEmpleadoRol)
        throw new ApplicationException("Solo el evaluador asignado puede calificar la evaluación de este empleado");
      compromisosGerencialesViewModel.EvaluacionGerenteAtributo.CodEvaluacionEmpleadoRol = evaluacionGerenteAtributo.CodEvaluacionEmpleadoRol;
      compromisosGerencialesViewModel.EvaluacionGerenteAtributo.CodEmpleadoRol = evaluacionGerenteAtributo.CodEmpleadoRol;
      compromisosGerencialesViewModel.CodAtributoPorcentajeAdicional = _evaluacionEmpleado3Prc.CodAtributoPorcentajeAdicional;
      compromisosGerencialesViewModel.EvaluacionGerenteAtributo.CodEvaluacionEstado = evaluacionGerenteAtributo.CodEvaluacionEstado;
      // Only the states accepted by EsFormalizada give 1; any other state gives 0.
      compromisosGerencialesViewModel.EsFormalizada = Convert.ToInt32(EsFormalizada(compromisosGerencialesViewModel.EvaluacionGerenteAtributo.CodEvaluacionEstado));

      List<String> compromisosPendientes = new List<String>();
      // The first-semester pending list leaves out the additional-percentage attribute and lists
      // every other attribute whose Calificacion1 is not above zero. Names come from
      // ValidarAtributo, ordered by Orden and joined with line breaks.
      if (evaluacionGerenteAtributoLista.Any(x => x.CodAtributo != _evaluacionEmpleado3Prc.CodAtributoPorcentajeAdicional && !x.Calificacion1.TieneValorMayorACero()))
      {
        foreach (var item in evaluacionGerenteAtributoLista.Where(x => x.CodAtributo != _evaluacionEmpleado3Prc.CodAtributoPorcentajeAdicional && !x.Calificacion1.TieneValorMayorACero()).OrderBy(x => x.Orden))
        {
          compromisosPendientes.Add(_clasesGeneralesPrc.ValidarAtributo(item.CodAtributo.ToString(), false));
        }
        compromisosGerencialesViewModel.CompromisosPendientes1 = String.Join(Environment.NewLine, compromisosPendientes);
      }
      else
        compromisosGerencialesViewModel.CompromisosPendientes1 = "No tiene ningún compromiso pendiente";

      compromisosPendientes = new List<String>();
      // The second-semester list has no exclusion, so the additional-percentage attribute is
      // listed while its Calificacion2 is missing or zero.
      if (evaluacionGerenteAtributoLista.Any(x => !x.Calificacion2.TieneValorMayorACero()))
      {
        foreach (var item in evaluacionGerenteAtributoLista.Where(x => !x.Calificacion2.TieneValorMayorACero()).OrderBy(x => x.Orden))
        {
          compromisosPendientes.Add(_clasesGeneralesPrc.ValidarAtributo(item.CodAtributo.ToString(), false));
        }
        compromisosGerencialesViewModel.CompromisosPendientes2 = String.Join(Environment.NewLine, compromisosPendientes);
      }
      else
        compromisosGerencialesViewModel.CompromisosPendientes2 = "No tiene ningún compromiso pendiente";

      var calificacionEvaluacion = new CalificacionEvaluacion();
      // The consolidated scores are looked up by evaluation and employee only; secuencia is not
      // passed.
      calificacionEvaluacion = Calificacion(codEvaluacion, codEmpleado);
      // CumplimientoSinAdicional and TotalGerenciales both take CalificacionConsolidada1.
      compromisosGerencialesViewModel.CumplimientoSinAdicional = calificacionEvaluacion.CalificacionConsolidada1;
      compromisosGerencialesViewModel.CumplimientoConAdicional = calificacionEvaluacion.CalificacionAdicional;
      compromisosGerencialesViewModel.TotalComunes = calificacionEvaluacion.CalificacionConsolidada2;
      compromisosGerencialesViewModel.TotalGerenciales = calificacionEvaluacion.CalificacionConsolidada1;
      // A null additional score counts as 0. If either consolidated value is null, the nullable
      // sum is null and the result is 0. For example, 18.5 plus 60 plus null gives 78.5. The scale
      // is then read for that total under the manager class and type codes.
      compromisosGerencialesViewModel.Total = (compromisosGerencialesViewModel.TotalComunes + compromisosGerencialesViewModel.TotalGerenciales + (calificacionEvaluacion.CalificacionAdicional ?? 0)).GetValueOrDefault();
      compromisosGerencialesViewModel.Escala = _evaluacionEmpleado3Prc.ObtenerEscala(_evaluacionEmpleado3Prc.CodEvaluacionClaseGerentes, _evaluacionEmpleado3Prc.CodEvaluacionTipoGerentes, compromisosGerencialesViewModel.Total.Value);
      return compromisosGerencialesViewModel;
    }

    /// <summary>
    /// Returns the evaluator's CALIFICACION1, the running managerial total kept by
    /// EditarCompromisosGerenciales. It returns 0 when there is no evaluator or the value is null.
    /// </summary>
    public Decimal ObtenerCalificacionGerenteComGerenciales(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
    {
      var evaluador = _evaluacionEmpleado3Prc.SeleccionarEvaluador(codEvaluacion, codEmpleado, secuencia);
      return evaluador != null ? evaluador.CALIFICACION1.GetValueOrDefault() : 0;
    }

    /// <summary>
    /// Finds the evaluator's row for the additional-percentage attribute and returns its
    /// CALIFICACION3. It returns 0 when the evaluator or the row is missing.
    /// </summary>
    public Decimal ObtenerCalificacionGerenteValAdicional(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
    {
      var calificacion3 = default(Decimal);
      var evaluador = _evaluacionEmpleado3Prc.SeleccionarEvaluador(codEvaluacion, codEmpleado, secuencia);
      if (evaluador != null)
      {
        var evaluacionEmpleadoRol = SeleccionarEvaCalEmpleadoRol(evaluador.CODEVALUACIONEMPLEADOROL, _evaluacionEmpleado3Prc.CodAtributoPorcentajeAdicional);
        if (evaluacionEmpleadoRol != null)
          return evaluacionEmpleadoRol.CALIFICACION3.GetValueOrDefault();
      }
      return calificacion3;
    }

    /// <summary>
    /// Adds CALIFICACION2 across every rater record of the evaluation, so evaluator, peer and
    /// subordinate averages are summed. Null values count as zero.
    /// </summary>
    public Decimal ObtenerCalificacionGerenteComComunes(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
    {
      var empleadoRolLista = _evaluacionEmpleado3Prc.SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia);
      return !empleadoRolLista.EstaVacia() ? empleadoRolLista.Sum(x => x.CALIFICACION2.GetValueOrDefault()) : 0;
    }

    /// <summary>
    /// Adds CALIFICACION3 of the given rows, leaving out the additional-percentage attribute. An
    /// empty list gives 0.
    /// </summary>
    public Decimal ObtenerCalificacionGerenciales(List<EvaluacionGerenteAtributo> evaluacionGerenteAtributoLista)
    {
      return !evaluacionGerenteAtributoLista.EstaVacia() ?
          evaluacionGerenteAtributoLista.Where(x => x.CodAtributo != _evaluacionEmpleado3Prc.CodAtributoPorcentajeAdicional).Sum(x => x.Calificacion3.GetValueOrDefault()) : 0;
    }

    /// <summary>
    /// Builds the edit view for one managerial attribute of the current user as evaluator, and
    /// throws when that attribute is not found.
    /// </summary>
    public CompromisosGerencialesViewModel CargarCompromisosGerenciales(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codAtributo)
    {
      var compromisosGerencialesViewModel = new CompromisosGerencialesViewModel();
      compromisosGerencialesViewModel.CodEvaluadorActual = Convert.ToDecimal(Motor.Certificado.Usuario);
      var evaluacionGerenteAtributo = CargarEvaluacionGerenteAtributosGerenciales(codEvaluacion, codEmpleado, secuencia, 1, compromisosGerencialesViewModel.CodEvaluadorActual, true, codAtributo).FirstOrDefault();
      if (evaluacionGerenteAtributo == null)
        throw new ApplicationException("No se encontro la información del atributo seleccionado");
      compromisosGerencialesViewModel.EvaluacionGerenteAtributo = evaluacionGerenteAtributo;
      // A null or zero semester score is pre-filled from a previous evaluator's value. The column
      // is named by the string field argument. CumplimientoAnio is the sum of both semesters; for
      // example, 40 and 35 give 75.
      if (evaluacionGerenteAtributo.Calificacion1.GetValueOrDefault() == 0)
        evaluacionGerenteAtributo.Calificacion1 = ObtenerCalificacionEvaluadorAnterior(codEvaluacion, codEmpleado, secuencia, codAtributo, "calificacion1");
      if (evaluacionGerenteAtributo.Calificacion2.GetValueOrDefault() == 0)
        evaluacionGerenteAtributo.Calificacion2 = ObtenerCalificacionEvaluadorAnterior(codEvaluacion, codEmpleado, secuencia, codAtributo, "calificacion2");
      compromisosGerencialesViewModel.CumplimientoAnio = evaluacionGerenteAtributo.Calificacion1.GetValueOrDefault() + evaluacionGerenteAtributo.Calificacion2.GetValueOrDefault();

      // When there are no activities, the view gets an empty list, never null.
      var evaCalAtributoActividadLista = _evaluacionConcertarPrc.SeleccionarEvaCalAtributoActividad(codEvaluacion, codEmpleado, secuencia, codAtributo);
      if (!evaCalAtributoActividadLista.EstaVacia())
        compromisosGerencialesViewModel.EvaCalAtributoActividadLista = evaCalAtributoActividadLista.Select(x => x.ACTIVIDAD).ToList();
      else
        compromisosGerencialesViewModel.EvaCalAtributoActividadLista = new List<String>();

      // The follow-up helper lives only for this call and is disposed by the using block.
      using (var prc = new EvaluacionSeguimientoPrc(Motor))
      {
        compromisosGerencialesViewModel.FiltroSeguimientoLista = prc.CargarFiltroSeguimiento(codEvaluacion, codEmpleado, secuencia, codAtributo);
      }
      return compromisosGerencialesViewModel;
    }
    /// <summary>
    /// Builds the common-commitment view for the current user. That user must appear among the
    /// evaluation's rater records, whether evaluator, peer or subordinate; otherwise an
    /// ApplicationException is thrown. EsEvaluador is 1 only for role 1.
    /// </summary>
    public CompromisosComunesViewModel CargarCompromisosComunes(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
    {
      var compromisosComunesViewModel = new CompromisosComunesViewModel();
      compromisosComunesViewModel.EvaluacionGerenteAtributo = new EvaluacionGerenteAtributo() { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia };
      var evaluador = _evaluacionEmpleado3Prc.SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia).FirstOrDefault(x => x.CODEMPLEADOROL == Convert.ToDecimal(Motor.Certificado.Usuario));
      if (evaluador == null)
        throw new ApplicationException("Debe tener ser evaluador, par o subalterno para poder calificar los compromisos comunes del gerente");
      compromisosComunesViewModel.EsEvaluador = Convert.ToInt32(evaluador.CODEVALUACIONROL == 1);
      compromisosComunesViewModel.EvaluacionGerenteAtributo.CodEvaluacionEmpleadoRol = evaluador.CODEVALUACIONEMPLEADOROL;
      compromisosComunesViewModel.EvaluacionGerenteAtributo.CodEvaluacionRol = evaluador.CODEVALUACIONROL;
      compromisosComunesViewModel.EvaluacionGerenteAtributo.CodEmpleadoRol = evaluador.CODEMPLEADOROL;
      // The rater's completion percentage comes from the count of scored catalog attributes. The
      // global percentage counts rows across all raters.
      compromisosComunesViewModel.PorcentajeCalificacionRol = ObtenerPorcentajeCalificacionRol(evaluador.CODEVALUACIONEMPLEADOROL);
      compromisosComunesViewModel.PorcentajeCalificacionTotal = ObtenerPorcentajeCalificacionTotal(codEvaluacion, codEmpleado, secuencia);
      var evaluacionGerenteAtributoLista = CargarEvaluacionGerenteAtributosComunes(codEvaluacion, codEmpleado, secuencia, evaluador.CODEVALUACIONROL, evaluador.CODEMPLEADOROL);
      // The state and the formalized flag are taken from the first of this rater's rows, so at
      // least one row is expected here.
      var evaluacionGerenteAtributo = evaluacionGerenteAtributoLista.FirstOrDefault();
      compromisosComunesViewModel.EvaluacionGerenteAtributo.CodEvaluacionEstado = evaluacionGerenteAtributo.CodEvaluacionEstado;
      compromisosComunesViewModel.EsFormalizada = Convert.ToInt32(EsFormalizada(evaluacionGerenteAtributo.CodEvaluacionEstado));

      List<String> compromisosPendientes = new List<String>();
      // Lists attributes whose Calificacion2 is not above zero for this rater, ordered by Orden
      // and joined with line breaks.
      if (evaluacionGerenteAtributoLista.Any(x => !x.Calificacion2.TieneValorMayorACero()))
      {
        foreach (var item in evaluacionGerenteAtributoLista.Where(x => !x.Calificacion2.TieneValorMayorACero()).OrderBy(x => x.Orden))
        {
          compromisosPendientes.Add(_clasesGeneralesPrc.ValidarAtributo(item.CodAtributo.ToString(), false));
        }
        compromisosComunesViewModel.CompromisosPendientes = String.Join(Environment.NewLine, compromisosPendientes);
      }
      else
        compromisosComunesViewModel.CompromisosPendientes = "No tiene ningún compromiso pendiente";


      // The list is reloaded without role or rater filters so every rater's rows are included.
      // Per-role totals are filled only when the current user is the evaluator.
      evaluacionGerenteAtributoLista = CargarEvaluacionGerenteAtributosComunes(codEvaluacion, codEmpleado, secuencia);
      if (!evaluacionGerenteAtributoLista.EstaVacia() && compromisosComunesViewModel.EvaluacionGerenteAtributo.CodEvaluacionRol == 1)
      {
        var atributoLista = _clasesGeneralesPrc.CargarListaAtributo(_evaluacionEmpleado3Prc.CodAtributoTipoCompromisosComunes, false, false);
        // The catalog row count is the divisor for each role group. Missing ratings therefore
        // lower the average instead of being skipped.
        var countAtributos = atributoLista.DataSource.Rows.Count;
        if (evaluacionGerenteAtributoLista.Any(x => x.CodEvaluacionRol == 1))
        {
          // LINQ Sum over nullable decimals ignores nulls and returns a value, so .Value holds.
          // For example, a sum of 14 over 4 attributes gives 3.5.
          compromisosComunesViewModel.TotalEvaluador = evaluacionGerenteAtributoLista.Where(x => x.CodEvaluacionRol == 1).Sum(x => x.Calificacion2).Value;
          compromisosComunesViewModel.TotalEvaluador = Decimal.Round(compromisosComunesViewModel.TotalEvaluador / countAtributos, 1, MidpointRounding.AwayFromZero);
        }
        if (evaluacionGerenteAtributoLista.Any(x => x.CodEvaluacionRol == 3))
        {
          compromisosComunesViewModel.TotalPar = evaluacionGerenteAtributoLista.Where(x => x.CodEvaluacionRol == 3).Sum(x => x.Calificacion2).Value;
          compromisosComunesViewModel.TotalPar = Decimal.Round(compromisosComunesViewModel.TotalPar / countAtributos, 1, MidpointRounding.AwayFromZero);
        }
        if (evaluacionGerenteAtributoLista.Any(x => x.CodEvaluacionRol == 2))
        {
          compromisosComunesViewModel.TotalSubalternos = evaluacionGerenteAtributoLista.Where(x => x.CodEvaluacionRol == 2).Sum(x => x.Calificacion2).Value;
          compromisosComunesViewModel.TotalSubalternos = Decimal.Round(compromisosComunesViewModel.TotalSubalternos / countAtributos, 1, MidpointRounding.AwayFromZero);
        }
        // The three role averages are added. TotalPonderado maps that total onto 100 by dividing
        // by 5; a Total of 4.3 gives 86.0.
        compromisosComunesViewModel.Total = compromisosComunesViewModel.TotalEvaluador + compromisosComunesViewModel.TotalPar + compromisosComunesViewModel.TotalSubalternos;
        compromisosComunesViewModel.TotalPonderado = Decimal.Round(compromisosComunesViewModel.Total * 100 / 5, 1, MidpointRounding.AwayFromZero);

      }
      return compromisosComunesViewModel;
    }
    /// <summary>
    /// Loads the conduct scores of one rater on one attribute. Only for the evaluator role are
    /// blank or zero conduct scores pre-filled from a previous evaluator's score for the same
    /// conduct.
    /// </summary>
    public List<EvaCalEmpRolConducta> CargarConductasAtributo(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codAtributo, Decimal codEvaluacionRol, Decimal codEmpleadoRol)
    {
      var evaCalEmpRolConductaLista = _evaluacionCalificarBD.CargarEvaCalEmpRolConducta(codEvaluacion, codEmpleado, secuencia, codAtributo, codEvaluacionRol, codEmpleadoRol);
      if (codEvaluacionRol == 1)
      {
        foreach (var evaCalEmpRolConducta in evaCalEmpRolConductaLista)
        {
          if (evaCalEmpRolConducta.Calificacion1.GetValueOrDefault() == 0)
            evaCalEmpRolConducta.Calificacion1 = ObtenerCalificacionConductaEvaluadorAnterior(codEvaluacion, codEmpleado, secuencia, codAtributo, evaCalEmpRolConducta.CodConducta);
        }
      }
      return evaCalEmpRolConductaLista;
    }

    /// <summary>
    /// The data layer reads the column named by campo, which defaults to "calificacionatributo1".
    /// </summary>
    public Decimal? ObtenerCalificacionAnterior(Decimal codEvaluacion, Decimal codEmpleado, Decimal codAtributo, String campo = "calificacionatributo1")
    {
      return _evaluacionCalificarBD.ObtenerCalificacionAnterior(codEvaluacion, codEmpleado, codAtributo, campo);
    }

    /// <summary>
    /// Same lookup at rater level, with campo defaulting to "calificacion1".
    /// CargarCompromisosGerenciales also passes "calificacion2".
    /// </summary>
    public Decimal? ObtenerCalificacionEvaluadorAnterior(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codAtributo, String campo = "calificacion1")
    {
      return _evaluacionCalificarBD.ObtenerCalificacionEvaluadorAnterior(codEvaluacion, codEmpleado, secuencia, codAtributo, campo);
    }

    public Decimal? ObtenerCalificacionConductaEvaluadorAnterior(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codAtributo, Decimal codConducta)
    {
      return _evaluacionCalificarBD.ObtenerCalificacionConductaEvaluadorAnterior(codEvaluacion, codEmpleado, secuencia, codAtributo, codConducta);
    }

    /// <summary>
    /// Percentage of the common-commitment catalog that this rater has a row for, whatever the
    /// value. Codes are compared as text, the "Codigo" column against the decimal ToString. Integer
    /// division truncates: 3 of 4 gives 75, and 2 of 3 gives 66. An empty catalog or no rows gives
    /// 0.
    /// </summary>
    public Int32 ObtenerPorcentajeCalificacionRol(Decimal codEvaluacionEmpleadoRol)
    {
      Int32 porcentaje = 0;
      var dataSource = _clasesGeneralesPrc.CargarListaAtributo(_evaluacionEmpleado3Prc.CodAtributoTipoCompromisosComunes, false, false);
      var codAtributos = DataSourceAStringList(dataSource.DataSource);
      if (codAtributos.Count > 0)
      {
        var evCalEmpRolLista = SeleccionarEvaCalEmpleadoRolLista(codEvaluacionEmpleadoRol).Where(x => codAtributos.Contains(x.CODATRIBUTO.ToString())).ToList();
        if (!evCalEmpRolLista.EstaVacia())
          porcentaje = (evCalEmpRolLista.Count * 100) / codAtributos.Count;
      }
      return porcentaje;
    }

    /// <summary>
    /// Counts rows of all raters on catalog common attributes against catalog size times rater
    /// count. For example, 4 attributes and 3 raters with 9 rows give 900 / 12 = 75. It reaches 100
    /// only when every rater has a row for every attribute.
    /// </summary>
    public Int32 ObtenerPorcentajeCalificacionTotal(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
    {
      int porcentaje = 0;
      var dataSource = _clasesGeneralesPrc.CargarListaAtributo(_evaluacionEmpleado3Prc.CodAtributoTipoCompromisosComunes, false, false);
      var atributoLista = DataSourceAStringList(dataSource.DataSource);
      if (atributoLista.Count > 0)
      {
        var evCalEmpRolLista = SeleccionarEvaCalEmpleadoRol(codEvaluacion, codEmpleado, secuencia).Where(x => atributoLista.Contains(x.CODATRIBUTO.ToString())).ToList();
        if (!evCalEmpRolLista.EstaVacia())
        {
          var empleadoRolLista = _evaluacionEmpleado3Prc.SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia);
          porcentaje = (evCalEmpRolLista.Count * 100) / (atributoLista.Count * empleadoRolLista.Count);
        }
      }
      return porcentaje;
    }

    /// <summary>
    /// Validates a managerial score before saving. The current user must be the assigned evaluator.
    /// Weight, programmed targets and state are copied from the stored agreed row, overwriting what
    /// the view model carried. Later checks and EditarCompromisosGerenciales use those stored
    /// values.
    /// </summary>
    public void ValidarEditarCompromisosGerenciales(CompromisosGerencialesViewModel compromisosGerencialesViewModel)
    {
      var evaluacionGerenteAtributo = compromisosGerencialesViewModel.EvaluacionGerenteAtributo;
      if (evaluacionGerenteAtributo == null)
        throw new ApplicationException("Error en los datos");
      compromisosGerencialesViewModel.CodEvaluadorActual = Convert.ToDecimal(Motor.Certificado.Usuario);
      var evaluador = _evaluacionEmpleado3Prc.SeleccionarEvaluador(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia);
      if (evaluador == null || compromisosGerencialesViewModel.CodEvaluadorActual != evaluador.CODEMPLEADOROL)
        throw new ApplicationException("Tiene que ser el evaluador asignado para poder calificar este proceso");
      evaluacionGerenteAtributo.CodEmpleadoRol = evaluador.CODEMPLEADOROL;
      evaluacionGerenteAtributo.CodEvaluacionEmpleadoRol = evaluador.CODEVALUACIONEMPLEADOROL;
      compromisosGerencialesViewModel.CodAtributoPorcentajeAdicional = _evaluacionEmpleado3Prc.CodAtributoPorcentajeAdicional;
      var atributoConcertado = CargarEvaluacionGerenteAtributosGerenciales(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, 1, evaluador.CODEMPLEADOROL, true, evaluacionGerenteAtributo.CodAtributo).FirstOrDefault();
      if (atributoConcertado == null)
        throw new ApplicationException("No se encontro la información del atributo seleccionado");
      evaluacionGerenteAtributo.Peso = atributoConcertado.Peso;
      evaluacionGerenteAtributo.CalificacionProgramada1 = atributoConcertado.CalificacionProgramada1;
      evaluacionGerenteAtributo.CalificacionProgramada2 = atributoConcertado.CalificacionProgramada2;
      evaluacionGerenteAtributo.CodEvaluacionEstado = atributoConcertado.CodEvaluacionEstado;

      // The additional-percentage attribute needs a positive Calificacion2. Other attributes need
      // at least one positive semester score.
      if (evaluacionGerenteAtributo.CodAtributo == compromisosGerencialesViewModel.CodAtributoPorcentajeAdicional)
      {
        if (!evaluacionGerenteAtributo.Calificacion2.TieneValorMayorACero())
          throw new ApplicationException("Es obligatoria la calificación");
      }
      else
      {
        if (!evaluacionGerenteAtributo.Calificacion1.TieneValorMayorACero() && !evaluacionGerenteAtributo.Calificacion2.TieneValorMayorACero())
          throw new ApplicationException("Debe calificar por lo menos un semestre");
      }
      // The additional attribute cannot exceed its Peso. Each positive semester score cannot
      // exceed its programmed value. A null Peso or programmed value makes .Value throw
      // InvalidOperationException.
      if (evaluacionGerenteAtributo.CodAtributo == compromisosGerencialesViewModel.CodAtributoPorcentajeAdicional)
      {
        if (evaluacionGerenteAtributo.Calificacion2.Value > evaluacionGerenteAtributo.Peso.Value)
          throw new ApplicationException("El valor del cumplimiento no puede ser mayor al peso dado en la concertación");
      }
      else
      {
        if (evaluacionGerenteAtributo.Calificacion1.TieneValorMayorACero() && evaluacionGerenteAtributo.Calificacion1.Value > evaluacionGerenteAtributo.CalificacionProgramada1.Value)
          throw new ApplicationException("El valor del cumplimiento primer semestre no puede ser mayor al proyectado en la concertación");
        if (evaluacionGerenteAtributo.Calificacion2.TieneValorMayorACero() && evaluacionGerenteAtributo.Calificacion2.Value > evaluacionGerenteAtributo.CalificacionProgramada2.Value)
          throw new ApplicationException("El valor del cumplimiento segundo semestre no puede ser mayor al proyectado en la concertación");
      }

      // The formalization check runs last, on the state just copied from storage.
      if (!EsFormalizada(evaluacionGerenteAtributo.CodEvaluacionEstado))
        throw new ApplicationException("No se puede calificar un proceso que no se ha formalizado");
    }

    /// <summary>
    /// Saves one managerial score and updates the evaluator total and manager state. Validation
    /// runs first and fills the keys, Peso and targets that this method relies on.
    /// </summary>
    public void EditarCompromisosGerenciales(CompromisosGerencialesViewModel compromisosGerencialesViewModel)
    {
      ValidarEditarCompromisosGerenciales(compromisosGerencialesViewModel);
      var evaluacionGerenteAtributo = compromisosGerencialesViewModel.EvaluacionGerenteAtributo;
      var evaCalEmpleadoRol = SeleccionarEvaCalEmpleadoRol(evaluacionGerenteAtributo.CodEvaluacionEmpleadoRol, evaluacionGerenteAtributo.CodAtributo);

      Decimal totalCalificacion3;
      // For the additional attribute, the stored value is Calificacion2 itself. For any other
      // attribute, it is weight times the yearly cumplimiento divided by 100, rounded to a whole
      // number. For example, Peso 20 with 40 + 45 gives 17, and Peso 15 with 85 gives 12.75, which
      // rounds to 13.
      if (evaluacionGerenteAtributo.CodAtributo == compromisosGerencialesViewModel.CodAtributoPorcentajeAdicional)
      {
        compromisosGerencialesViewModel.CumplimientoAnio = evaluacionGerenteAtributo.Calificacion2.GetValueOrDefault();
        totalCalificacion3 = compromisosGerencialesViewModel.CumplimientoAnio.Value;
      }
      else
      {
        compromisosGerencialesViewModel.CumplimientoAnio = evaluacionGerenteAtributo.Calificacion1.GetValueOrDefault() + evaluacionGerenteAtributo.Calificacion2.GetValueOrDefault();
        totalCalificacion3 = Decimal.Round((evaluacionGerenteAtributo.Peso.Value * compromisosGerencialesViewModel.CumplimientoAnio.Value) / 100, 0, MidpointRounding.AwayFromZero);
      }

      // Inserts a new row when the evaluator has none for this attribute; otherwise the existing
      // row is updated with both semesters and the computed value.
      if (evaCalEmpleadoRol == null)
      {
        InsertarEvaCalEmpleadoRol(evaluacionGerenteAtributo.CodEvaluacionEmpleadoRol, evaluacionGerenteAtributo.CodAtributo, evaluacionGerenteAtributo.Calificacion1, evaluacionGerenteAtributo.Calificacion2, totalCalificacion3);
      }
      else
      {
        evaCalEmpleadoRol.CALIFICACION1 = evaluacionGerenteAtributo.Calificacion1;
        evaCalEmpleadoRol.CALIFICACION2 = evaluacionGerenteAtributo.Calificacion2;
        evaCalEmpleadoRol.CALIFICACION3 = totalCalificacion3;
        ActualizarEvaCalEmpleadoRol(evaCalEmpleadoRol);
      }

      var evaluacionGerenteAtributoLista = CargarEvaluacionGerenteAtributosGerenciales(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, 1, compromisosGerencialesViewModel.CodEvaluadorActual).ToList();
      // Only non-additional attributes change the evaluator's CALIFICACION1. The reload excludes
      // the current attribute and adds totalCalificacion3 separately, so the new value is counted
      // once whether or not the reload already sees it.
      if (evaluacionGerenteAtributo.CodAtributo != compromisosGerencialesViewModel.CodAtributoPorcentajeAdicional)
      {
        var totalEvaluador = evaluacionGerenteAtributoLista.Where(x => x.CodAtributo != compromisosGerencialesViewModel.CodAtributoPorcentajeAdicional && x.CodAtributo != evaluacionGerenteAtributo.CodAtributo).Sum(x => x.Calificacion3.GetValueOrDefault()) + totalCalificacion3;
        var evaluacionEmpledoRol = _evaluacionEmpleado3Prc.SeleccionarEvaluador(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia);
        evaluacionEmpledoRol.CALIFICACION1 = totalEvaluador;
        _evaluacionEmpleado3Prc.ActualizarEmpleadoRol(evaluacionEmpledoRol);
      }
      // The state becomes complete only when both the managerial and the overall common
      // percentages are exactly 100. Otherwise it is set back to the incomplete-managerial state.
      if (EstaCompletamenteCalificada(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia))
      {
        _evaluacionEmpleado3Prc.ActualizarGerenteEstado(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, EvaluacionEstadoGerentes.CUMPLIDA_COMPLETA);
      }
      else
      {
        _evaluacionEmpleado3Prc.ActualizarGerenteEstado(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, EvaluacionEstadoGerentes.COMPLETA_GERENCIALES_INCOMPLETO);
      }
    }

    /// <summary>
    /// Requires both integer percentages to be exactly 100. A truncated 99 keeps the evaluation
    /// incomplete.
    /// </summary>
    private Boolean EstaCompletamenteCalificada(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
    {
      var porcentajeCalificacionGerenciales = ObtenerPorcentajeCalificacionGerenciales(codEvaluacion, codEmpleado, secuencia);
      var porcentajeCalificacionTotal = ObtenerPorcentajeCalificacionTotal(codEvaluacion, codEmpleado, secuencia);
      return porcentajeCalificacionGerenciales == 100 && porcentajeCalificacionTotal == 100;
    }

    /// <summary>
    /// Validates a common-commitment score. The formalization check uses the state carried in the
    /// view model. The current user must be one of the raters, and the role fields of the attribute
    /// are set from that rater record for use in EditarCompromisosComunes.
    /// </summary>
    private void ValidarEditarCompromisosComunes(CompromisosComunesViewModel compromisosComunesViewModel)
    {
      var evaluacionGerenteAtributo = compromisosComunesViewModel.EvaluacionGerenteAtributo;
      if (evaluacionGerenteAtributo == null)
        throw new ApplicationException("Error en los datos");
      if (!EsFormalizada(evaluacionGerenteAtributo.CodEvaluacionEstado))
        throw new ApplicationException("No se puede calificar un proceso que no se ha formalizado");

      var evaluadorActual = _evaluacionEmpleado3Prc.SeleccionarEmpleadoRol(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia).FirstOrDefault(x => x.CODEMPLEADOROL == Convert.ToDecimal(Motor.Certificado.Usuario));
      if (evaluadorActual == null)
        throw new ApplicationException("Debe tener ser evaluador, par o subalterno para poder calificar los compromisos comunes del gerente");
      evaluacionGerenteAtributo.CodEvaluacionEmpleadoRol = evaluadorActual.CODEVALUACIONEMPLEADOROL;
      evaluacionGerenteAtributo.CodEvaluacionRol = evaluadorActual.CODEVALUACIONROL;
      evaluacionGerenteAtributo.CodEmpleadoRol = evaluadorActual.CODEMPLEADOROL;
      compromisosComunesViewModel.EsEvaluador = Convert.ToInt32(evaluadorActual.CODEVALUACIONROL == 1);

      // At least one conduct is required. Every conduct score must be present and between 1 and 5
      // inclusive.
      if (compromisosComunesViewModel.EvaCalEmpRolConductaLista.EstaVacia())
        throw new ApplicationException("No se encuentran las conductas");
      foreach (var item in compromisosComunesViewModel.EvaCalEmpRolConductaLista)
      {
        if (!item.CALIFICACION1.HasValue || item.CALIFICACION1.Value < 1 || item.CALIFICACION1.Value > 5)
          throw new ApplicationException("El valor de calificación para las conductas debe estar entre 1 y 5");
      }

      // Only the evaluator role must write non-blank Observaciones.
      if (Convert.ToBoolean(compromisosComunesViewModel.EsEvaluador))
      {
        if (String.IsNullOrWhiteSpace(evaluacionGerenteAtributo.Observaciones))
          throw new ApplicationException("El valor de OBSERVACIONES no es válido");
      }
    }

    /// <summary>
    /// Saves one rater's common-commitment score, then updates the attribute aggregate, conduct
    /// rows, rater average and manager state. Every database call is synchronous; the only awaited
    /// step is the final notification.
    /// </summary>
    public async Task EditarCompromisosComunes(CompromisosComunesViewModel compromisosComunesViewModel)
    {
      ValidarEditarCompromisosComunes(compromisosComunesViewModel);
      var evaluacionGerenteAtributo = compromisosComunesViewModel.EvaluacionGerenteAtributo;
      var porcentajeActor = 0m;
      // The rater's weight is read from a configuration entry chosen by role, with "0" as the
      // default. Any other role, or a missing setting, leaves 0 and throws.
      if (evaluacionGerenteAtributo.CodEvaluacionRol == 1)
        porcentajeActor = Convert.ToDecimal(Motor.LeerConfiguracion(6215, "0"));
      else if (evaluacionGerenteAtributo.CodEvaluacionRol == 3)
        porcentajeActor = Convert.ToDecimal(Motor.LeerConfiguracion(6216, "0"));
      else if (evaluacionGerenteAtributo.CodEvaluacionRol == 2)
        porcentajeActor = Convert.ToDecimal(Motor.LeerConfiguracion(6217, "0"));
      if (porcentajeActor == 0)
        throw new ApplicationException("Revise la configuración de porcentajes de los actores, debe ser mayor a cero (0)");
      // The rater's score is the mean of the conduct ratings times the weight as a fraction,
      // rounded to one decimal. For example, ratings 4, 5 and 3 average 4, and with a weight of 50
      // that gives 2.0.
      var totalActor = Decimal.Round(compromisosComunesViewModel.EvaCalEmpRolConductaLista.Average(x => x.CALIFICACION1.Value) * (porcentajeActor / 100), 1, MidpointRounding.AwayFromZero);

      // Collects the other raters' CALIFICACION2 on this attribute per role, leaving out the
      // current rater's row so the new value replaces the old one instead of adding to it.
      var totalEvaluador = SeleccionarEvaCalEmpleadoRol(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, 1, true).Where(x => x.CODATRIBUTO == evaluacionGerenteAtributo.CodAtributo && x.CODEVALUACIONEMPLEADOROL != evaluacionGerenteAtributo.CodEvaluacionEmpleadoRol).Sum(x => x.CALIFICACION2);
      var totalPar = SeleccionarEvaCalEmpleadoRol(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, 3, true).Where(x => x.CODATRIBUTO == evaluacionGerenteAtributo.CodAtributo && x.CODEVALUACIONEMPLEADOROL != evaluacionGerenteAtributo.CodEvaluacionEmpleadoRol).Sum(x => x.CALIFICACION2);
      var totalSubalternos = SeleccionarEvaCalEmpleadoRol(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, 2, true).Where(x => x.CODATRIBUTO == evaluacionGerenteAtributo.CodAtributo && x.CODEVALUACIONEMPLEADOROL != evaluacionGerenteAtributo.CodEvaluacionEmpleadoRol).Sum(x => x.CALIFICACION2);
      // The aggregate is the sum of all raters' weighted scores. For example, evaluator 2.0, peers
      // 1.2, subordinates 0.9 and this rater 2.0 give 6.1.
      var totalActores = totalEvaluador.GetValueOrDefault() + totalPar.GetValueOrDefault() + totalSubalternos.GetValueOrDefault() + totalActor;
      var evaCalAtributo = _evaluacionConcertarPrc.SeleccionarEvaCalAtributo(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, evaluacionGerenteAtributo.CodAtributo, false);
      // With no aggregate row yet, one is created as applicable, with its attribute type looked
      // up. Otherwise only the score and observations are updated.
      if (evaCalAtributo == null)
      {
        evaCalAtributo = new EvaCalAtributo_MED()
        {
          CODEVALUACION = evaluacionGerenteAtributo.CodEvaluacion,
          CODEMPLEADO = evaluacionGerenteAtributo.CodEmpleado,
          SECUENCIA = evaluacionGerenteAtributo.Secuencia,
          CODATRIBUTO = evaluacionGerenteAtributo.CodAtributo,
          OBSERVACIONES = evaluacionGerenteAtributo.Observaciones
        };
        evaCalAtributo.CODATRIBUTOTIPO = _evaluacionConcertarPrc.ObtenerCodAtributoTipo(evaluacionGerenteAtributo.CodAtributo);
        evaCalAtributo.APLICA = 1;
        evaCalAtributo.CALIFICACION1 = totalActores;
        _evaluacionConcertarPrc.InsertarEvaCalAtributo(evaCalAtributo);
      }
      else
      {
        evaCalAtributo.CALIFICACION1 = totalActores;
        evaCalAtributo.OBSERVACIONES = evaluacionGerenteAtributo.Observaciones;
        _evaluacionConcertarPrc.ActualizarEvaCalAtributo(evaCalAtributo);
      }
      // The rater row must exist before the conducts are saved, because new conducts are linked
      // through its key. The inserted model is kept for that reason.
      var evaCalEmpleadoRol = SeleccionarEvaCalEmpleadoRol(evaluacionGerenteAtributo.CodEvaluacionEmpleadoRol, evaluacionGerenteAtributo.CodAtributo);
      if (evaCalEmpleadoRol == null)
        evaCalEmpleadoRol = InsertarEvaCalEmpleadoRol(evaluacionGerenteAtributo.CodEvaluacionEmpleadoRol, evaluacionGerenteAtributo.CodAtributo, null, totalActor, null);
      else
      {
        evaCalEmpleadoRol.CALIFICACION2 = totalActor;
        ActualizarEvaCalEmpleadoRol(evaCalEmpleadoRol);
      }
      foreach (var item in compromisosComunesViewModel.EvaCalEmpRolConductaLista)
      {
        // A conduct key of 0 marks a new conduct, which is inserted under the rater row. Any other
        // key reloads the stored conduct and updates only its score.
        if (item.CODEVACALEMPROLCONDUCTA == 0)
        {
          var modelo = new EvaCalEmpRolConducta_MED()
          {
            CODEVACALEMPLEADOROL = evaCalEmpleadoRol.CODEVACALEMPLEADOROL,
            CODCONDUCTA = item.CODCONDUCTA,
            CALIFICACION1 = item.CALIFICACION1
          };
          InsertarEvaCalEmpRolConducta(modelo);
        }
        else
        {
          var modelo = SeleccionarEvaCalEmpRolConducta(item.CODEVACALEMPROLCONDUCTA);
          modelo.CALIFICACION1 = item.CALIFICACION1;
          ActualizarEvaCalEmpRolConducta(modelo);
        }
      }
      // The rater's CALIFICACION2 becomes the average of this rater's common scores over the whole
      // catalog. Other attributes come from the reload, and this attribute uses totalActor, so it
      // is counted once.
      var evaluacionGerenteAtributoLista = CargarEvaluacionGerenteAtributosComunes(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, evaluacionGerenteAtributo.CodEvaluacionRol, evaluacionGerenteAtributo.CodEmpleadoRol).ToList();
      var atributoLista = _clasesGeneralesPrc.CargarListaAtributo(_evaluacionEmpleado3Prc.CodAtributoTipoCompromisosComunes, false, false);
      var atributoListaDS = DataSourceAStringList(atributoLista.DataSource);
      var totalAtributos = evaluacionGerenteAtributoLista.Where(x => x.CodAtributo != evaluacionGerenteAtributo.CodAtributo).Sum(x => x.Calificacion2.GetValueOrDefault()) + totalActor;
      totalAtributos = Decimal.Round(totalAtributos / atributoListaDS.Count, 1, MidpointRounding.AwayFromZero);
      // The rater record is found by role and employee-role. It is expected to exist, since
      // validation already found this user among the raters.
      var evaluador = _evaluacionEmpleado3Prc.SeleccionarEmpleadoRol(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia).FirstOrDefault(x => x.CODEVALUACIONROL == evaluacionGerenteAtributo.CodEvaluacionRol && x.CODEMPLEADOROL == evaluacionGerenteAtributo.CodEmpleadoRol);
      evaluador.CALIFICACION2 = totalAtributos;
      _evaluacionEmpleado3Prc.ActualizarEmpleadoRol(evaluador);
      if (EstaCompletamenteCalificada(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia))
      {
        _evaluacionEmpleado3Prc.ActualizarGerenteEstado(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, EvaluacionEstadoGerentes.CUMPLIDA_COMPLETA);
        // After a complete evaluation scored by a peer or subordinate, the assigned evaluator is
        // notified. The sender is the current user, and the view path and query parameters point
        // to this evaluation.
        if (evaluador.CODEVALUACIONROL != 1)
        {
          using (var prcNotificacion = new EVROLIN.HG.Proceso.NotificacionPrc(Motor))
          {
            evaluador = _evaluacionEmpleado3Prc.SeleccionarEvaluador(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia);
            var descripcion = String.Format("calificó al 100% los compromisos comunes del gerente con código {0}.", evaluacionGerenteAtributo.CodEmpleado);
            var url = @"/ED/EvaluacionDesempenoEL/GerentesCalificar/CompromisosComunes";
            var parametros = String.Format(@"?codEvaluacion={0}&codEmpleado={1}&secuencia={2}", evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia);
            await prcNotificacion.NotificacionInsertar(evaluador.CODEMPLEADOROL, decimal.Parse(Motor.Certificado.Usuario), 13, 1, descripcion, "EVGECACO", url, parametros);
          }
        }
      }
      else
      {
        _evaluacionEmpleado3Prc.ActualizarGerenteEstado(evaluacionGerenteAtributo.CodEvaluacion, evaluacionGerenteAtributo.CodEmpleado, evaluacionGerenteAtributo.Secuencia, EvaluacionEstadoGerentes.COMPLETA_GERENCIALES_INCOMPLETO);
      }
    }

    /// <summary>
    /// Loads the evaluation's attribute rows, optionally by role and rater, where 0 means no
    /// filter. It then keeps managerial attributes whose Aplica matches, treating a null Aplica as
    /// 1. A non-zero codAtributo narrows the result to that attribute.
    /// </summary>
    public List<EvaluacionGerenteAtributo> CargarEvaluacionGerenteAtributosGerenciales(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codEvaluacionRol = 0, Decimal codEmpleadoRol = 0, Boolean aplica = true, Decimal codAtributo = 0, Boolean activo = true)
    {
      IEnumerable<EvaluacionGerenteAtributo> tmp = _evaluacionCalificarBD.CargarEvaluacionGerenteAtributo(codEvaluacion, codEmpleado, secuencia, codEvaluacionRol, codEmpleadoRol, Convert.ToInt32(activo));
      tmp = tmp.Where(x => x.CodAtributoTipo == _evaluacionEmpleado3Prc.CodAtributoTipoCompromisosGerenciales && x.Aplica.GetValueOrDefault(1) == Convert.ToInt32(aplica));
      if (codAtributo != 0)
        tmp = tmp.Where(x => x.CodAtributo == codAtributo);
      return tmp.ToList();
    }
    /// <summary>
    /// Same filtering as the managerial loader, but for the common-commitment attribute type.
    /// </summary>
    public List<EvaluacionGerenteAtributo> CargarEvaluacionGerenteAtributosComunes(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codEvaluacionRol = 0, Decimal codEmpleadoRol = 0, Boolean aplica = true, Decimal codAtributo = 0, Boolean activo = true)
    {
      IEnumerable<EvaluacionGerenteAtributo> tmp = _evaluacionCalificarBD.CargarEvaluacionGerenteAtributo(codEvaluacion, codEmpleado, secuencia, codEvaluacionRol, codEmpleadoRol, Convert.ToInt32(activo));
      tmp = tmp.Where(x => x.CodAtributoTipo == _evaluacionEmpleado3Prc.CodAtributoTipoCompromisosComunes && x.Aplica.GetValueOrDefault(1) == Convert.ToInt32(aplica));
      if (codAtributo != 0)
        tmp = tmp.Where(x => x.CodAtributo == codAtributo);
      return tmp.ToList();
    }

    /// <summary>
    /// Only state codes 5 and 3 count as formalized. Every other code blocks scoring and sets
    /// EsFormalizada to 0.
    /// </summary>
    private Boolean EsFormalizada(Decimal codEvaluacionEstado)
    {
      return codEvaluacionEstado == 5 || codEvaluacionEstado == 3;
    }

    /// <summary>
    /// Reads the "Codigo" column of each row as text. A null or empty table gives an empty list,
    /// which callers use to skip percentage calculations.
    /// </summary>
    protected List<String> DataSourceAStringList(DataTable dataSource)
    {
      List<String> codigoLista = new List<String>();
      if (dataSource != null && dataSource.Rows.Count > 0)
      {
        for (int i = 0; i < dataSource.Rows.Count; i++)
          codigoLista.Add(dataSource.Rows[i]["Codigo"].ToString());
      }
      return codigoLista;
    }

    /// <summary>
    /// Adds the evaluator's managerial total to the sum of every rater's common average. The
    /// additional-percentage value is read separately by ObtenerCalificacionGerenteValAdicional.
    /// </summary>
    public Decimal ObtenerPuntajeTotal(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
    {
      var calificacionGerenciales = ObtenerCalificacionGerenteComGerenciales(codEvaluacion, codEmpleado, secuencia);
      var calificacionComunes = ObtenerCalificacionGerenteComComunes(codEvaluacion, codEmpleado, secuencia);
      return calificacionGerenciales + calificacionComunes;
    }

    /// <summary>
    /// Counts rows of any rater on managerial catalog attributes with a positive CALIFICACION3,
    /// against the catalog size, using integer truncation. For example, 5 of 6 gives 83.
    /// EstaCompletamenteCalificada requires this to be exactly 100.
    /// </summary>
    public Int32 ObtenerPorcentajeCalificacionGerenciales(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
    {
      Int32 porcentaje = 0;
      var dataSource = _clasesGeneralesPrc.CargarListaAtributo(_evaluacionEmpleado3Prc.CodAtributoTipoCompromisosGerenciales, false, false);
      var atributoLista = DataSourceAStringList(dataSource.DataSource);
      if (atributoLista.Count > 0)
      {
        var evCalEmpRolLista = SeleccionarEvaCalEmpleadoRol(codEvaluacion, codEmpleado, secuencia).Where(x => atributoLista.Contains(x.CODATRIBUTO.ToString()) && x.CALIFICACION3.TieneValorMayorACero()).ToList();
        if (!evCalEmpRolLista.EstaVacia())
          porcentaje = (evCalEmpRolLista.Count * 100) / atributoLista.Count;
      }
      return porcentaje;
    }

    /// <summary>
    /// Returns the consolidated scores for the evaluation and employee as computed by the data
    /// layer; there is no sequence argument.
    /// </summary>
    public CalificacionEvaluacion Calificacion(decimal codevaluacion, decimal codempleado)
    {
      CalificacionEvaluacion tmp = _evaluacionCalificarBD.Calificacion(codevaluacion, codempleado);
      return tmp;
    }
    #endregion

    #endregion
  }
}
