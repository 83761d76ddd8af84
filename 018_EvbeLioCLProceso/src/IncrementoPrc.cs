namespace EvbeLio.CL.Proceso
{
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.CL.BD;
    using System;
    using System.Data;

    /// <summary>
    /// Incrementos (INCREMENTO_TCL) para las pantallas IncrementoFltUC e IncrementoUC. Cada operacion abre y libera su propio
    /// IncrementoBD, como DatoDigitalXEmbargoPrc.
    /// </summary>
    public class IncrementoPrc : BasePrc
    {
        public IncrementoPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Fila vacia para que la pantalla la llene: codigos y valores en -1, textos vacios y fechas en DateTime.MinValue,
        /// que IncrementoBD.Filtrar toma como "sin filtro".
        /// </summary>
        public IncrementoDs.INCREMENTO_TCLRow CrearModelo()
        {
            IncrementoDs.INCREMENTO_TCLDataTable Tabla = new IncrementoDs.INCREMENTO_TCLDataTable();
            IncrementoDs.INCREMENTO_TCLRow Modelo = (IncrementoDs.INCREMENTO_TCLRow)Tabla.NewRow();
            foreach (DataColumn Columna in Tabla.Columns)
            {
                if (Columna.DataType == typeof(decimal)) Modelo[Columna] = -1M;
                else if (Columna.DataType == typeof(string)) Modelo[Columna] = string.Empty;
                else if (Columna.DataType == typeof(DateTime)) Modelo[Columna] = DateTime.MinValue;
            }
            Tabla.AddINCREMENTO_TCLRow(Modelo);
            return Modelo;
        }

        public IncrementoDs.INCREMENTO_TCLRow Insertar(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            using (IncrementoBD bdIncremento = new IncrementoBD(Motor))
            {
                return bdIncremento.Insertar(Modelo);
            }
        }

        public IncrementoDs.INCREMENTO_TCLRow Actualizar(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            using (IncrementoBD bdIncremento = new IncrementoBD(Motor))
            {
                return bdIncremento.Actualizar(Modelo);
            }
        }

        public bool Eliminar(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            using (IncrementoBD bdIncremento = new IncrementoBD(Motor))
            {
                return bdIncremento.Eliminar(Modelo);
            }
        }

        public IncrementoDs.INCREMENTO_TCLRow Seleccionar(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            using (IncrementoBD bdIncremento = new IncrementoBD(Motor))
            {
                return bdIncremento.Seleccionar(Modelo);
            }
        }

        public IDbCommand Filtrar(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            using (IncrementoBD bdIncremento = new IncrementoBD(Motor))
            {
                return bdIncremento.Filtrar(Modelo);
            }
        }

        /// <summary>
        /// Si existe un incremento con ese codigo (IncrementoBD.ExisteCodIncremento devuelve el codigo hallado, 0 si no hay).
        /// </summary>
        public bool ExisteCodIncremento(decimal CodIncremento)
        {
            using (IncrementoBD bdIncremento = new IncrementoBD(Motor))
            {
                return bdIncremento.ExisteCodIncremento(CodIncremento) == CodIncremento;
            }
        }
    }
}
