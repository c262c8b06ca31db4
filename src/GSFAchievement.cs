/*
 * An asset container that adds nothing to its base class.
 */
using System.Xml.Serialization;

public class GSFAchievement : GSFAssetContainer {
  public GSFAchievement() : base() {
  }
}
