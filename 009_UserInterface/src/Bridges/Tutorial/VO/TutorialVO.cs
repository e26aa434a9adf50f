/*
 * Copies a tutorial's identity, links and display fields from TutorialData;
 * TutorialBridge.CreateTutorialVO then fills Steps.
 */
using Game;
using System.Collections.Generic;

namespace UserInterface.Bridges.Tutorial.VO
{
  public class TutorialVO : VariableObject
  {
    public string Id { get; set; }

    public bool IsSideStep { get; set; }

    public string DebugName { get; set; }

    public string TutorialDefName { get; set; }

    public string Icon { get; set; }

    public string Description { get; set; }

    public string FailureId { get; set; }

    public string NextId { get; set; }

    public List<StepVO> Steps { get; set; }

    public int TrackingId { get; set; }

    /// <summary>
    /// Steps is always a new empty list, even for null data, which leaves every other property
    /// null. GetTutorialById returns such a VO for unknown ids.
    /// </summary>
    public TutorialVO(TutorialData data = null)
    {
      if (data != null)
      {
        this.Id = data.Id;
        this.DebugName = data.DebugName;
        this.TutorialDefName = data.TutorialDefName;
        this.NextId = data.NextId;
        this.FailureId = data.FailureId;
        this.Icon = data.Icon;
        this.Description = data.Description;
      }
      this.Steps = new List<StepVO>();
    }
  }
}
