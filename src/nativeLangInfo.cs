/*
 * Holds the list of languages as an ObservableCollection, which raises change notifications.
 */
using System.Collections.ObjectModel;

namespace RenriRio
{
  public class nativeLangInfo
  {
    public ObservableCollection<Language> Langs { get; set; }
  }
}
