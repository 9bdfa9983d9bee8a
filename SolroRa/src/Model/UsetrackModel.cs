/*
 * Data contract for a success flag and an info string, serialized under the field names sucess and
 * info.
 */
namespace SolroRa.Model
{
    [System.Runtime.Serialization.DataContractAttribute]
  public class UsetrackModel
    {
      [System.Runtime.Serialization.DataMemberAttribute]
      private bool sucess = false;
      public bool Sucess
      {
          get { return sucess; }
          set { sucess = value; }
      }
      /// <summary>
      /// DataContractSerializer skips field initializers, so if info is missing from the input it
      /// comes back null, not empty.
      /// </summary>
      [System.Runtime.Serialization.DataMemberAttribute]
      private string info = "";
      public string Info
      {
          get { return info; }
          set { info = value; }
      }
    }
}
