-- A stand-in for the GMD database on SQL Server, written for this project. The SQL Server
-- stand-in (SqlServerStandIn, this folder) loads it into SQLite at start. It holds the tables the
-- in-build code reads (006 GmdDataProvider, 004 braneVel), a few rows, and each procedure and
-- table-valued function that code calls, written as a plain SELECT over these tables.
-- Column types are SQL Server's; they decide the type each column is sent as. Guids are upper-case
-- text. Batches are separated by GO lines.
CREATE SCHEMA tf
GO
CREATE SCHEMA profile
GO
CREATE SCHEMA xeml
GO
CREATE TABLE GC_Chromatogram (id uniqueidentifier PRIMARY KEY, name nvarchar(255) NOT NULL);
CREATE TABLE Analyte (id uniqueidentifier PRIMARY KEY, name nvarchar(255) NOT NULL);
CREATE TABLE Compound (id uniqueidentifier PRIMARY KEY, name nvarchar(255) NOT NULL);
CREATE TABLE FavouredAnalyteMetaboliteMapping (Analyte uniqueidentifier NOT NULL, Metabolite uniqueidentifier NOT NULL);
CREATE TABLE tf.TagList (id uniqueidentifier PRIMARY KEY, name nvarchar(255) NOT NULL);
CREATE TABLE tf.MSTAnnotation (FK_TagList uniqueidentifier NOT NULL, FK_MST int NOT NULL, FK_Analyte uniqueidentifier NOT NULL,
    [Is Quantitative Cluster] bit NOT NULL, [analyte quality] bit NOT NULL);
CREATE TABLE tf.IntensityValue (FK_TagList uniqueidentifier NOT NULL, FK_MST int NOT NULL, FK_chromatogram uniqueidentifier NOT NULL, value float NOT NULL);
CREATE TABLE xeml.[Document] (Id int PRIMARY KEY, XemlId uniqueidentifier NOT NULL, Name nvarchar(255) NOT NULL, Description nvarchar(4000),
    ExperimenterEmail nvarchar(255), ExperimenterFirstName nvarchar(255), ExperimenterLastName nvarchar(255), Organisation nvarchar(255),
    StartDate datetime NOT NULL, Saved datetime NOT NULL, ObservationTime float NOT NULL, EnvironmentalStress nvarchar(255));
CREATE TABLE xeml.ObservationPoint (FK_Document int NOT NULL, FK_Story smallint NOT NULL, Id int NOT NULL, TargetTime float NOT NULL);
CREATE TABLE xeml.Sample (FK_Document int NOT NULL, FK_Story smallint NOT NULL, Id int NOT NULL);
CREATE TABLE xeml.SampleMapping (FK_Document int NOT NULL, FK_Sample int NOT NULL, SubKey nvarchar(50) NOT NULL, Value nvarchar(255) NOT NULL);
CREATE TABLE xeml.ReplicaGroup (FK_Document int NOT NULL, Id smallint NOT NULL, HashCode int NOT NULL, Label nvarchar(255) NOT NULL,
    Level nvarchar(255) NOT NULL, NumericLevel float, LevelUnit nvarchar(50));
CREATE TABLE xeml.ReplicaGroupMapping (FK_Document int NOT NULL, FK_Story smallint NOT NULL, FK_Sample int NOT NULL, FK_HashCode int NOT NULL);

INSERT INTO GC_Chromatogram VALUES
    ('A1B2C3D4-0000-4000-8000-000000000001', '100101_Leaf_01'),
    ('A1B2C3D4-0000-4000-8000-000000000002', '100101_Leaf_02'),
    ('A1B2C3D4-0000-4000-8000-000000000003', '100101_Root_01'),
    ('A1B2C3D4-0000-4000-8000-000000000004', '110301_Leaf_01');
INSERT INTO Analyte VALUES
    ('B0000000-0000-4000-8000-000000000001', 'Glucose (1MEOX) (5TMS)'),
    ('B0000000-0000-4000-8000-000000000002', 'Proline (2TMS)'),
    ('B0000000-0000-4000-8000-000000000003', 'Sucrose (8TMS)');
INSERT INTO Compound VALUES
    ('D0000000-0000-4000-8000-000000000001', 'Glucose'),
    ('D0000000-0000-4000-8000-000000000002', 'Proline'),
    ('D0000000-0000-4000-8000-000000000003', 'Sucrose');
INSERT INTO FavouredAnalyteMetaboliteMapping VALUES
    ('B0000000-0000-4000-8000-000000000001', 'D0000000-0000-4000-8000-000000000001'),
    ('B0000000-0000-4000-8000-000000000002', 'D0000000-0000-4000-8000-000000000002'),
    ('B0000000-0000-4000-8000-000000000003', 'D0000000-0000-4000-8000-000000000003');
INSERT INTO tf.TagList VALUES
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 'Drought_2010'),
    ('3B1A8E52-7D0C-4E61-9F2A-0A1B2C3D4E5F', 'Cold_2011');
-- Sucrose is no quantitative cluster in Drought_2010; Proline is of poor quality in Cold_2011.
INSERT INTO tf.MSTAnnotation VALUES
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 1, 'B0000000-0000-4000-8000-000000000001', 1, 1),
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 2, 'B0000000-0000-4000-8000-000000000002', 1, 1),
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 3, 'B0000000-0000-4000-8000-000000000003', 0, 1),
    ('3B1A8E52-7D0C-4E61-9F2A-0A1B2C3D4E5F', 4, 'B0000000-0000-4000-8000-000000000001', 1, 1),
    ('3B1A8E52-7D0C-4E61-9F2A-0A1B2C3D4E5F', 5, 'B0000000-0000-4000-8000-000000000002', 1, 0);
INSERT INTO tf.IntensityValue VALUES
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 1, 'A1B2C3D4-0000-4000-8000-000000000001', 1.5),
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 2, 'A1B2C3D4-0000-4000-8000-000000000001', 0.25),
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 3, 'A1B2C3D4-0000-4000-8000-000000000001', 4.0),
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 1, 'A1B2C3D4-0000-4000-8000-000000000002', 2.5),
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 2, 'A1B2C3D4-0000-4000-8000-000000000002', 0.75),
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 1, 'A1B2C3D4-0000-4000-8000-000000000003', 6.0),
    ('C9F70A44-64AC-4B19-910A-766A53E5975B', 2, 'A1B2C3D4-0000-4000-8000-000000000003', 3.0),
    ('3B1A8E52-7D0C-4E61-9F2A-0A1B2C3D4E5F', 4, 'A1B2C3D4-0000-4000-8000-000000000004', 8.0),
    ('3B1A8E52-7D0C-4E61-9F2A-0A1B2C3D4E5F', 5, 'A1B2C3D4-0000-4000-8000-000000000004', 1.0);

INSERT INTO xeml.[Document] VALUES
    (1, 'E0000000-0000-4000-8000-000000000001', 'Drought stress 2010', 'Leaves and roots under water deficit.',
     'jane.doe@institute.example', 'Jane', 'Doe', 'Example Institute', '2010-01-01 08:00:00', '2010-02-15 17:30:00', 504, 'drought'),
    (2, 'E0000000-0000-4000-8000-000000000002', 'Cold acclimation 2011', NULL,
     NULL, NULL, NULL, NULL, '2011-03-01 09:00:00', '2011-03-20 12:00:00', 168.5, NULL);
INSERT INTO xeml.ObservationPoint VALUES (1, 1, 1, 0), (1, 1, 2, 504), (2, 1, 1, 168.5);
INSERT INTO xeml.Sample VALUES (1, 1, 1), (1, 1, 2), (1, 1, 3), (2, 1, 1);
INSERT INTO xeml.SampleMapping VALUES
    (1, 1, 'chromatogram', '100101_Leaf_01'), (1, 2, 'chromatogram', '100101_Leaf_02'),
    (1, 3, 'chromatogram', '100101_Root_01'), (2, 1, 'chromatogram', '110301_Leaf_01');
INSERT INTO xeml.ReplicaGroup VALUES
    (1, 1, 101, 'control', 'well watered', 60, '%'),
    (1, 2, 102, 'drought', 'dry', 20, '%'),
    (2, 1, 201, 'cold', '4 degrees', NULL, NULL);
INSERT INTO xeml.ReplicaGroupMapping VALUES (1, 1, 1, 101), (1, 1, 2, 101), (1, 1, 3, 102), (2, 1, 1, 201);
GO
-- The processed values of one sample (a chromatogram name): name and value per analyte.
CREATE PROCEDURE ProcessedSampleData @sample varchar(255) AS
SELECT n.name AS Name, avg(i.value) AS Value
    FROM GC_Chromatogram c
    INNER JOIN tf.IntensityValue i ON i.FK_chromatogram = c.id
    INNER JOIN tf.MSTAnnotation a ON a.FK_TagList = i.FK_TagList AND a.FK_MST = i.FK_MST
    INNER JOIN Analyte n ON n.id = a.FK_Analyte
    WHERE c.name = @sample
    GROUP BY n.name
    ORDER BY n.name
GO
-- One row per experiment document, with its counts of observation points and samples.
CREATE FUNCTION xeml.GetExperimentDescriptions() RETURNS TABLE AS RETURN
(
    SELECT d.XemlId, d.Name, d.Description, d.ExperimenterEmail, d.ExperimenterFirstName, d.ExperimenterLastName,
        d.Organisation, d.StartDate, d.Saved, d.ObservationTime, d.EnvironmentalStress,
        (SELECT count(*) FROM xeml.ObservationPoint o WHERE o.FK_Document = d.Id) AS ObservationPointsCount,
        (SELECT count(*) FROM xeml.Sample s WHERE s.FK_Document = d.Id) AS SamplesCount
    FROM xeml.[Document] d
)
GO
-- The values of one metabolite in the chromatograms of a tag list, per analyte.
CREATE PROCEDURE profile.GetMetaboliteProfile @TagList uniqueidentifier, @metabolite uniqueidentifier AS
SELECT i.FK_TagList AS TagList, i.FK_chromatogram AS Chromatogram, a.FK_Analyte AS Analyte, f.Metabolite, i.value
    FROM tf.IntensityValue i
    INNER JOIN tf.MSTAnnotation a ON a.FK_TagList = i.FK_TagList AND a.FK_MST = i.FK_MST
    INNER JOIN FavouredAnalyteMetaboliteMapping f ON f.Analyte = a.FK_Analyte
    WHERE i.FK_TagList = @TagList AND f.Metabolite = @metabolite
GO
-- Mean, sample variance and standard deviation of one metabolite per replica group of the
-- samples mapped to the chromatograms of a tag list.
CREATE PROCEDURE profile.GetReplicaGroupProfile @TagList uniqueidentifier, @metabolite uniqueidentifier AS
SELECT g.Label AS ReplicaGroup, g.Level AS ReplicaGroupLevel, g.NumericLevel, g.LevelUnit,
        avg(i.value) AS avg,
        (sum(i.value * i.value) - sum(i.value) * sum(i.value) / count(i.value)) / (count(i.value) - 1) AS var,
        sqrt((sum(i.value * i.value) - sum(i.value) * sum(i.value) / count(i.value)) / (count(i.value) - 1)) AS stdev
    FROM tf.IntensityValue i
    INNER JOIN tf.MSTAnnotation a ON a.FK_TagList = i.FK_TagList AND a.FK_MST = i.FK_MST
    INNER JOIN FavouredAnalyteMetaboliteMapping f ON f.Analyte = a.FK_Analyte
    INNER JOIN GC_Chromatogram c ON c.id = i.FK_chromatogram
    INNER JOIN xeml.SampleMapping m ON m.Value = c.name AND m.SubKey = 'chromatogram'
    INNER JOIN xeml.ReplicaGroupMapping rm ON rm.FK_Document = m.FK_Document AND rm.FK_Sample = m.FK_Sample
    INNER JOIN xeml.ReplicaGroup g ON g.FK_Document = rm.FK_Document AND g.HashCode = rm.FK_HashCode
    WHERE i.FK_TagList = @TagList AND f.Metabolite = @metabolite
    GROUP BY g.FK_Document, g.Id, g.Label, g.Level, g.NumericLevel, g.LevelUnit
    ORDER BY g.FK_Document, g.Id
GO
