/*
 * Plain data holder for one app request: ids, a type, a room number and a deleted flag.
 */
using System;

public class AppRequestOld
{
    public string RequestId { get; set; }
    public string FromId { get; set; }
    public string Type { get; set; }
    public int NumRoom { get; set; }
    public bool Deleted { get; set; }
}
