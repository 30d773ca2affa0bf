/*
 * Stores one free-text goal per row for a client, reached from Client through its ClientGoals
 * collection.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ClientGoal
{
    public Guid Id { get; set; }

    public Guid ClientId { get; set; }

    public string GoalDesription { get; set; }

    public DateTime? CreatedOn { get; set; }

    public Guid? CreatedBy { get; set; }

    public virtual Client Client { get; set; }
}
