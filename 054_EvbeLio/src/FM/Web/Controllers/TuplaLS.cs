namespace EvbeLio.FM.Web.Controllers
{
    /// <summary>
    /// Par resultado/lista que FM/PrestacionOT devuelve en JSON (por ejemplo 1 y la lista de beneficiarios).
    /// </summary>
    public class TuplaLS<T1, T2>
    {
        public TuplaLS(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }
}
