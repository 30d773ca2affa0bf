-- The keys that encrypt the personal-data columns. Run with sqlcmd and give the master key's
-- password as a variable, e.g.
--   sqlcmd -S <server> -d Quadanix -i 03_Encryption.sql -v MasterKeyPassword="<a strong password>"
-- Procedures open QuadanixSymmetricKey with QuadanixCertificate; the Settings row names both.

CREATE MASTER KEY ENCRYPTION BY PASSWORD = '$(MasterKeyPassword)';
GO

CREATE CERTIFICATE QuadanixCertificate WITH SUBJECT = 'Quadanix personal data';
GO

CREATE SYMMETRIC KEY QuadanixSymmetricKey WITH ALGORITHM = AES_256
    ENCRYPTION BY CERTIFICATE QuadanixCertificate;
GO
