/*
 * Returns occurrence characteristic rows from a view, filtered by whichever criteria the model
 * sets, after a permission check. The query starts as a projection of the view's columns, and each
 * set criterion adds one more Where clause, so all active filters combine with AND. The rows are
 * then ordered, read by the first ToList, and copied one by one into CaracteristicaOcurrencia_E
 * objects.
 */
using EvbeLio.EO.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvbeLio.EO.BD
{
    public partial class CaracteristicaOcurrenciaDB: EVROLIN.HG.BD.BaseBD
    {
        public List<CaracteristicaOcurrencia_E> Filtro(CaracteristicaOcurrencia_MEO Modelo)
        { 
            // Called first, before any query is composed or any row is read.
            Motor.Seguridad.Permiso("CARACTERISTICAOCURRENCIA_TEO", "S");
            // The anonymous projection names every column that the final mapping copies, so a new
            // output field must be added both here and in the mapping below.
            var Consulta = BDContexto.CaracteristicaOcurrencia_VEO.Select(CO => new { CO.CODCARACTERISTICAOCURRENCIA, CO.CODOCURRENCIA, CO.VACANTEDEFINITIVACONTINUIDAD, CO.VACANTETEMPORALPRORROGA, CO.EMPLEADOTITULAR, CO.EMPLEADOREFERENCIA, CO.EMPLEADOENCARGADO, CO.FECHAINICIAL, CO.FECHAFINAL, CO.FECHAACTUALIZACION, CO.CODEMPLEADOTITULAR, CO.CODEMPLEADOREFERENCIA, CO.DEPENDENCIA, CO.DEPENDENCIACOMPLETA, CO.CODDEPENDENCIA, CO.CODEMPLEADOENCARGADO, CO.NUMVINCULACIONENCARGADA, CO.LOCALIDAD, CO.DANE, CO.SEDE, CO.JORNADA, CO.NIVEL, CO.AREA, CO.PERFIL, CO.TIPONOVEDAD, CO.FECHAINIANTERIOR, CO.FECHAFINANTERIOR, CO.NOVEDADANTERIOR, CO.INICIONOMBRAMIENTO, CO.FECHAFINNOMBRAMIENTO, CO.NOMBRAMIENTONUMERO, CO.ACTOADMINISTRATIVO, CO.POSESIONFECHA, CO.MOTIVOOCURRENCIA});

            // Zero or a negative code means no occurrence filter; the same rule applies to the
            // employee codes and NUMVINCULACIONENCARGADA below.
            if (Modelo.CODOCURRENCIA > 0)
            {
                Consulta = Consulta.Where(m => m.CODOCURRENCIA == Modelo.CODOCURRENCIA);
            }

            // Only a flag equal to true narrows the rows to "S"; any other value leaves rows with
            // every value of the column.
            if (Modelo.VACANTETEMPORALPRORROGACHECK == true)
            { 
                Consulta = Consulta.Where(m => m.VACANTETEMPORALPRORROGA == "S"); 
            }

            if (Modelo.VACANTEDEFINITIVACONTINUIDADCHECK == true)
            { 
                Consulta = Consulta.Where(m => m.VACANTEDEFINITIVACONTINUIDAD == "S"); 
            }

            if (Modelo.CODEMPLEADOTITULAR > 0)
            {
                Consulta = Consulta.Where(m => m.CODEMPLEADOTITULAR == Modelo.CODEMPLEADOTITULAR);
            }

            if (Modelo.CODEMPLEADOREFERENCIA > 0)
            {
                Consulta = Consulta.Where(m => m.CODEMPLEADOREFERENCIA == Modelo.CODEMPLEADOREFERENCIA);
            }

            // The three date branches exclude one another: FECHAINICIAL equal to DateTime.MinValue
            // counts as unset, and FECHAFINAL counts as set when it has a value. When both are
            // unset, no date filter is added.
            if (Modelo.FECHAINICIAL != DateTime.MinValue && Modelo.FECHAFINAL.HasValue == false)
            { 
                Consulta = Consulta.Where(m => m.FECHAINICIAL >= Modelo.FECHAINICIAL); 
            }
            
            if (Modelo.FECHAINICIAL== DateTime.MinValue && Modelo.FECHAFINAL.HasValue == true)
            {
                // With only an end date, a row is kept when its FECHAFINAL is on or before it; a
                // row with no FECHAFINAL fails both comparisons and is dropped.
                Consulta = Consulta.Where(m => m.FECHAFINAL <= Modelo.FECHAFINAL || Modelo.FECHAFINAL > m.FECHAFINAL);
            }

            if (Modelo.FECHAINICIAL != DateTime.MinValue && Modelo.FECHAFINAL.HasValue == true)
            {
                // With both dates, a row's whole range must lie inside the given range, and rows
                // with no FECHAFINAL are dropped.
                Consulta = Consulta.Where(m => m.FECHAFINAL <= Modelo.FECHAFINAL && m.FECHAINICIAL >= Modelo.FECHAINICIAL);
            }

            if (Modelo.NUMVINCULACIONENCARGADA > 0)
            {
                Consulta = Consulta.Where(x => x.NUMVINCULACIONENCARGADA == Modelo.NUMVINCULACIONENCARGADA);
            }

            // Rows are sorted by LOCALIDAD; ties are broken by CODEMPLEADOTITULAR and then by
            // FECHAINICIAL.
            Consulta = Consulta.OrderBy(x => x.LOCALIDAD).ThenBy(x => x.CODEMPLEADOTITULAR).ThenBy(x => x.FECHAINICIAL);

            // ToList runs the query; the second Select maps rows in memory and keeps their order.
            // Each "== null ? null :" copy yields the source value unchanged, and no matches give
            // an empty list.
            return Consulta.ToList().Select(x => new CaracteristicaOcurrencia_E
            {
                CODCARACTERISTICAOCURRENCIA = x.CODCARACTERISTICAOCURRENCIA,
                CODOCURRENCIA = x.CODOCURRENCIA,
                EMPLEADOTITULAR = x.EMPLEADOTITULAR,
                EMPLEADOREFERENCIA = x.EMPLEADOREFERENCIA,
                FECHAINICIAL = x.FECHAINICIAL,
                FECHAFINAL = x.FECHAFINAL == null ? null : x.FECHAFINAL,
                DEPENDENCIA = x.DEPENDENCIA,
                FECHAACTUALIZACION = x.FECHAACTUALIZACION,
                CODEMPLEADOTITULAR = x.CODEMPLEADOTITULAR,
                CODEMPLEADOREFERENCIA = x.CODEMPLEADOREFERENCIA,
                CODEMPLEADOENCARGADO = x.CODEMPLEADOENCARGADO,
                VACANTEDEFINITIVACONTINUIDAD = x.VACANTEDEFINITIVACONTINUIDAD,
                VACANTETEMPORALPRORROGA = x.VACANTETEMPORALPRORROGA,
                EMPLEADOENCARGADO = x.EMPLEADOENCARGADO,
                DEPENDENCIACOMPLETA = x.DEPENDENCIACOMPLETA,
                NUMVINCULACIONENCARGADA = x.NUMVINCULACIONENCARGADA,
                CODDEPENDENCIA = x.CODDEPENDENCIA,
                LOCALIDAD = x.LOCALIDAD,
                DANE = x.DANE,
                SEDE = x.SEDE,
                JORNADA = x.JORNADA,
                NIVEL = x.NIVEL,
                AREA = x.AREA,
                PERFIL = x.PERFIL,
                TIPONOVEDAD = x.TIPONOVEDAD,
                FECHAINIANTERIOR = x.FECHAINIANTERIOR == null ? null : x.FECHAINIANTERIOR,
                FECHAFINANTERIOR = x.FECHAFINANTERIOR == null ? null : x.FECHAFINANTERIOR,
                NOVEDADANTERIOR = x.NOVEDADANTERIOR,
                INICIONOMBRAMIENTO = x.INICIONOMBRAMIENTO == null ? null : x.INICIONOMBRAMIENTO,
                FECHAFINNOMBRAMIENTO = x.FECHAFINNOMBRAMIENTO == null ? null : x.FECHAFINNOMBRAMIENTO,
                NOMBRAMIENTONUMERO = x.NOMBRAMIENTONUMERO,
                ACTOADMINISTRATIVO = x.ACTOADMINISTRATIVO,
                POSESIONFECHA = x.POSESIONFECHA == null ? null : x.POSESIONFECHA,
                MOTIVOOCURRENCIA = x.MOTIVOOCURRENCIA,
            }).ToList();
        }
    }
    
  }
