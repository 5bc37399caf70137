/*
 * Plain data holder for an update's state, link, version, criticality and file name, defaulting to
 * Cancelled and empty.
 */
using System;

namespace SelvaLio.Engine.Server
{
  public class UpdateStateData
  {
    public UpdateState State { get; set; } = UpdateState.Cancelled;
    public string DownloadLink { get; set; } = string.Empty;
    public int Version { get; set; } = 0;
    public bool IsCritical { get; set; } = false;
    public string FileName { get; set; } = string.Empty;
  }
}
