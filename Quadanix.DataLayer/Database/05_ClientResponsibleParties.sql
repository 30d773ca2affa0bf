-- A client's responsible parties (relatives or guardians). Only the procedures read this table,
-- so it is not part of QuadanixContext. Name, e-mail and phone are stored encrypted.

CREATE TABLE dbo.ClientResponsibleParties (
    Id uniqueidentifier NOT NULL CONSTRAINT PK_ClientResponsibleParties PRIMARY KEY,
    ClientId uniqueidentifier NOT NULL CONSTRAINT FK_ClientResponsibleParties_Clients REFERENCES dbo.Clients (Id),
    Name varbinary(max) NOT NULL,
    Email varbinary(max) NOT NULL,
    Phone varbinary(max) NULL,
    Relationship nvarchar(100) NULL,
    Status tinyint NOT NULL,
    CreatedBy uniqueidentifier NOT NULL,
    CreatedOn datetime2 NOT NULL,
    UpdatedBy uniqueidentifier NULL,
    UpdatedOn datetime2 NULL
);
GO
