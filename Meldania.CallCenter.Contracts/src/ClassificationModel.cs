/*
 * Describes a deployed classification model: project, deployment, creation time, strategy and its
 * labels.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record ClassificationModel(int Id,
    string ProjectName,
    string DeploymentName,
    DateTimeOffset CreatedOn,
    string StrategyName,
    IReadOnlyList<ClassificationModelLabel> Labels);
